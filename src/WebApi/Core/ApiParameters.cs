/*
 * Request parameter types: ApiParameters carries a token, a whgid and a domain defaulting to "DBA"
 * until set, and ApiSearchParamsters adds a SearchParameters object for query endpoints.
 */
using Quantum.FrameWorkCore.EFEx.DynamicSearch;
using System.Runtime.Serialization;

namespace SCM.WebApi.Core
{
    [DataContract]
    public class ApiParameters
    {
        [DataMember]
        public string token { get; set; }
        public string domain
        {
            get
            {
                return _domain;
            }
            set
            {
                _domain = value;
            }
        }

        private string _domain = "DBA";//表示是特殊的基础数据 是每个租户都共有的
        [DataMember]
        public string whgid { get; set; }
    }

    /// <summary>
    /// 支持查询的通用参数 
    /// </summary>
    [DataContract]
    public class ApiSearchParamsters : ApiParameters
    {
        [DataMember]
        public SearchParameters Search { get; set; }
    }
}

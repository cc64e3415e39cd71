namespace SCM.Contract.Common.WebApi
{
}

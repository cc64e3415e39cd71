/*
 * Checks ObjectDocument's property-tree rules and the XML comment lookups directly, with no web
 * host, using the Order types declared beside OrderController. ObjectDocumentTests turns types
 * into lists of ObjProperties. A complex type gives one node per serialized property, a simple
 * type gives a single sample node, and a list or array gives the nodes of its element type.
 * XmlCommentHelperExtensionsTests reads summary and param text, and checks what comes back when no
 * comment exists.
 */
using SCM.WebApi.Core;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace SCM.WebApi.Tests
{
    public class ObjectDocumentTests
    {
        [Fact]
        public void ComplexObjectFollowsPropertyRules()
        {
            List<ObjProperties> properties = new ObjectDocument().GenerateObject(typeof(Order));
            ObjProperties Find(string name) => properties.Single(m => m.Name == name);

            // Secret is marked [JsonIgnore], so it must be left out, and Quantity must appear only
            // under its JSON name "qty".
            Assert.DoesNotContain(properties, m => m.Name == "Secret" || m.Name == "Quantity");
            // The 12 comes from [StringLength(12)] on Code, and its [Required] sets Rrequired.
            Assert.Equal(12, Find("Code").Length);
            Assert.True(Find("Code").Rrequired);
            Assert.Equal("number", Find("qty").TypeName);
            // As properties, both the enum and the nullable enum are typed "integer", while int?
            // Quantity is typed "number".
            Assert.Equal("integer", Find("State").TypeName);
            Assert.Equal("integer", Find("PreviousState").TypeName);
            // The int[] Marks gets one child node standing for its element type.
            Assert.Equal("number", Assert.Single(Find("Marks").Properties).TypeName);
            ObjProperties lines = Find("Lines");
            // List<OrderLine> is typed "object[]", and its 5 comes from [MaxLength(5)]. Its
            // children are OrderLine's properties, described from OrderLine's XML comments.
            Assert.Equal("object[]", lines.TypeName);
            Assert.Equal(5, lines.Length);
            Assert.Equal("物料", Assert.Single(lines.Properties).Description);
            ObjProperties main = Find("Main");
            Assert.Equal("object", main.TypeName);
            Assert.True(main.Rrequired);
            Assert.Equal("Item", Assert.Single(main.Properties).Name);
        }

        [Fact]
        public void TopLevelTypesGiveSampleOrElementProperties()
        {
            ObjectDocument document = new ObjectDocument();

            ObjProperties sample = Assert.Single(document.GenerateObject(typeof(int?)));
            Assert.True(sample.IsSample);
            Assert.Equal("number", sample.TypeName);
            // An enum asked for at the top level is typed "Enum", unlike the "integer" it gets as
            // a property.
            Assert.Equal("Enum", Assert.Single(document.GenerateObject(typeof(OrderState))).TypeName);
            Assert.Equal("Item", Assert.Single(document.GenerateObject(typeof(List<OrderLine>))).Name);
            Assert.Equal("Item", Assert.Single(document.GenerateObject(typeof(OrderLine[]))).Name);
            Assert.True(document.GenerateDocument(typeof(int)).IsSample);
            // Order declares nine public properties, and dropping the ignored Secret leaves 8.
            // Quantity counts once, as qty.
            Assert.Equal(8, document.GenerateDocument(typeof(Order)).Properties.Count);
            // OrderCategory.Parent refers back to OrderCategory, so this checks that the
            // self-reference stops at one object node with an empty child list instead of nesting
            // without end.
            ObjProperties parent = Assert.Single(document.GenerateObject(typeof(OrderCategory)));
            Assert.Equal("object", parent.TypeName);
            Assert.Empty(parent.Properties);
        }
    }

    public class XmlCommentHelperExtensionsTests
    {
        [Fact]
        public void ReadsCommentsOfTypePropertyMethodAndParam()
        {
            Assert.Equal("订单接口", typeof(OrderController).GetXmlCommentDescribe());
            Assert.Equal("订单号", typeof(Order).GetProperty("Code").GetXmlCommentDescribe());
            Assert.Equal("保存订单", typeof(OrderController).GetMethod("Save").GetXmlCommentDescribe());
            Assert.Equal("订单内容", typeof(OrderController).GetMethod("Save").GetXmlCommentDescribe("order"));
        }

        [Fact]
        public void FallsBackToMemberNameOrNodeName()
        {
            // Amount has no summary, so the property name itself is expected back.
            Assert.Equal("Amount", typeof(Order).GetProperty("Amount").GetXmlCommentDescribe());
            // Save has no param named "missing", so the asked-for name is expected back.
            Assert.Equal("missing", typeof(OrderController).GetMethod("Save").GetXmlCommentDescribe("missing"));
        }
    }
}

// Stand-in for the Serialize.Linq library (its NuGet package is not served here): an ExpressionNode
// carries a predicate as text across WCF, and System.Linq.Dynamic.Core turns it back into an expression.
namespace Serialize.Linq.Nodes
{
    using System;
    using System.Linq.Dynamic.Core;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>A serializable predicate, written in the expression language of System.Linq.Dynamic.Core (e.g. <c>ComponentType == "Bios"</c>).</summary>
    [DataContract(Name = "ExpressionNode")]
    [Serializable]
    public class ExpressionNode
    {
        /// <summary>Constructor.</summary>
        public ExpressionNode(string text)
        {
            this.Text = text;
        }

        /// <summary>Gets the predicate's text.</summary>
        [DataMember(Name = "Text")]
        public string Text { get; private set; }

        /// <summary>Parses the text as a predicate over <typeparamref name="T"/>.</summary>
        public Expression<Func<T, bool>> ToBooleanExpression<T>()
        {
            return DynamicExpressionParser.ParseLambda<T, bool>(ParsingConfig.Default, false, this.Text);
        }
    }
}

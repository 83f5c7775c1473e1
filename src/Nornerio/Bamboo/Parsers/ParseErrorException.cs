/*
 * Exception carrying the member key, target type and input JSON of a failed conversion. Parser
 * throws it for shape mismatches and wraps per-member failures in it before logging.
 */
namespace Nornerio.Bamboo.Parsers
{
    using System;

    public class ParseErrorException : Exception
    {
        public ParseErrorException(string field, Type target, string input, string message)
            : base(message)
        {
            Field = field;
            Target = target;
            Input = input;
        }

        public string Field { get; private set; }

        public Type Target { get; private set; }

        public string Input { get; private set; }

        /// <summary>
        /// Adds the target, field and input to the text Parser logs; Field prints empty for
        /// whole-value errors, where it is null.
        /// </summary>
        public override string ToString()
        {
            return $"{this.Message}\nTarget:{this.Target}, {this.Field}\nInput:{this.Input}";
        }
    }
}

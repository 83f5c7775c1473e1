/*
 * Holds a text and a changed flag, with no behaviour of its own.
 */
namespace Components.Register
{
    public class TAgreementData
    {
        public bool changed;
        public string text;
    }
}

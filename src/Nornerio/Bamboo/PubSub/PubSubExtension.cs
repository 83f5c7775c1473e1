/*
 * Creates a new PubQueue wrapping the given publisher on every call.
 */
namespace Nornerio.Bamboo.PubSub
{
    public static class PubSubExtension
    {        
        public static IPubQueue AddPubQueue(this IPub pub)
        {
            return new PubQueue(pub);
        }
    }
}

/*
 * Payload of type T tagged with the seat index it belongs to.
 */
namespace Components.ServerEvent
{
    public class AttachPlayerViewModel<T>
    {
        public int index;
        public T model;
    }
}

/*
 * A server event about an operation on a prop, holding the operation, its time, and the prop's id
 * and name. A Property can then be attached with SetProperty, or built from the id and name by
 * FillProperty.
 */
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;

namespace Components.ServerEvent
{
    [System.Serializable]
    public class PropEvent : ServerEvent
    {
        [CommField("prop/op")] public PropOpType propOp;
        [CommField("prop/op-at")] public long propOpAt;

        [CommField("prop/id")] public string propId;

        [CommField("prop/name")] public string propName;

        public Property Prop { get; private set; }

        public override string ToString()
        {
            // When a Property is attached, it prints that object in place of the raw name and id.
            return $"{base.ToString()}-[propOp:{propOp}, propOpAt:{propOpAt}, {(Prop == null ? $"propName:{propName}, propId:{propId}" : $"prop:{Prop}")}]";
        }

        public PropEvent SetProperty(Property property)
        {
            Prop = property;
            return this;
        }

        public PropEvent FillProperty()
        {
            // An existing Prop is kept. A new one is built from propId and propName only when none
            // is set, so repeated calls keep the first instance.
            Prop = Prop ?? new Property() {propId = propId, name = propName};
            return this;
        }
    }
}

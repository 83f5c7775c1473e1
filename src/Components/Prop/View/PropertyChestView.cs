/*
 * Shows or hides goRoot from the model's show flag each time a model is applied, leaving the
 * component's own GameObject as it is.
 */
using Components;
using UnityEngine;

namespace Components.Prop.View
{
	public class PropertyChestView : ModelingViewInTime<PropertyChestView.Model>
    {
	    public struct Model
	    {
	        public bool show;
            
	        public Model(bool show)
	        {
	            this.show = show;
	        }
	    }
	    
	    public GameObject goRoot;
	    protected override void UpdateModel(Model model, ref float timeTaken)
	    {
	        goRoot.SetActive(model.show);
	    }
    }
}

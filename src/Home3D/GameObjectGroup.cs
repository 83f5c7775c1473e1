/*
 * Shows or hides a set of GameObjects together. An item with an IActiveDelegate component is told
 * through that interface instead of having its own active state changed.
 */
using Components;
using Components.UI;
using UnityEngine;

namespace Home3D
{

    public class GameObjectGroup: MonoBehaviour 
    {
        [SerializeField] GameObject[] items;
        public void SetActive(bool active)
        {
            foreach(var go in items)
            {
                var comp = go.GetComponent<IActiveDelegate>();
                if(comp != null){
                    comp.SetActive(active);
                }
                else{
                    go.SetActive(active);
                }
            }
        }
    }
}

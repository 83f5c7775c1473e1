/*
 * Button handler that sets PropBuyCtrler.BuyFailTest to true and shows a message that the next
 * cash purchase will fail once.
 */
using UnityEngine; 
using UnityEngine.UI; 
 
namespace Components.Prop.View
{ 
public class ApplePayTestView : MonoBehaviour 
{
	public void BuyFail()
	{
            Components.Prop.PropBuyCtrler.BuyFailTest = true;
            Components.MessageBox.ShowMessage("现在购买现金商品会失败一次");
	}
}
}

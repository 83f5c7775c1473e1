/*
 * Shows or hides its own game object once, on Awake, according to the current game sign. The first
 * set of signs enables it, and the second set or a null sign disables it. Any other sign only logs
 * an error and leaves the active state unchanged.
 */
using UnityEngine;

namespace Common.Card {
	public class RoomPokerLightManager : MonoBehaviour {
		// Use this for initialization
		void Awake () {
			switch (AppController.GameSign)
			{
				case "3DDDZ":
				case "3DPDK15":
				case "3DPDK":
                case "3DEDH":
                case "3DSDH":
                case "3DSREQW":
                case "3DEQW":
                case "3DSITUAN":
                case "3DNCGZ":
                    this.gameObject.SetActive(true);
					break;
			case "3DPHZ":
				case "3DHGW":
				case "3DBYZP":
                case "3DCSMJ":
                case "3DNCMJ":
                case "3DMITEDEX":
                case "3DHZZZMJ":
                case "MJSCHOOL":
                case "3DHJD":
                case null:
                    this.gameObject.SetActive(false);
					break;
				default:
					DebugWrapper.LogError("RoomPokerLightManager error! No support GameSign:"+AppController.GameSign	);
					break;
			}		
		}
		
	}
}

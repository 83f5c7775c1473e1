/*
 * Shows the logo of the current game. On wake it uses the app's game sign; after that, each
 * GameRuleModel picks a sprite by game type, and HZZZMJ picks from ruleZhaNiao by its rule data.
 */
using Cheers;
using Common;
using UnityEngine;
using MITEDEX.Comm;

namespace Components.Game.View
{
	public class GameLogoView : Components.ModelingViewInTime<GameRuleModel>
	{
		public SpriteRenderer logo;

		[global::ArrayLabel(typeof(Common.GameType))]
		public Sprite[] sprites;
	    
	    [global::ArrayLabel(typeof(MITEDEX.Comm.BirdRuleType))]
	    public Sprite[] ruleZhaNiao;
	    
		protected override void UpdateModel(GameRuleModel model, ref float timeTaken)
		{
		    switch (model.game)
		    {
		        case GameType.HZZZMJ:
		        {
		            // ruleData must hold a boxed int here; any other value makes the cast throw.
		            SetLogo(ruleZhaNiao.SafeGet<Sprite>((int) model.ruleData));
		            break;
		        }
		        default:
		        {
                    SetLogo(sprites.SafeGet<Sprite>((int)model.game));
		            break;
		        }
		    }
            
		}
	    
		void Awake()
		{
			SetLogo(sprites.SafeGet<Sprite>((int) GameSigns.Parse(AppController.GameSign)));
		}

		private void SetLogo(Sprite sprite)
		{
			// A null sprite keeps the previous logo in place.
			if (sprite == null)
				return;
			logo.sprite = sprite;
		}
	}
}

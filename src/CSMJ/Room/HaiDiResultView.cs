/*
 * Plays the "haidi" action effect on one player's panel showing a single tile. The effect is
 * looked up on the wind's player info, fed a one-element tileCodes array and played once. Its
 * TimeLength is then written to timeTaken.
 */
using Components;
using GameBase;
using Mahjong;

namespace CSMJ.Room
{
    public class HaiDiResultView : ModelingViewInTime<HaiDiResultView.Model>
    {
        [UnityEngine.SerializeField]
        private CSMJPlayerInfoManager PlayerInfoManager;

        public struct Model
        {
            public WindDirection wind;
            public int tileCode;
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            if (PlayerInfoManager != null)
            {
                ActionTileFx actionTileFx = PlayerInfoManager[model.wind].FindActionFx("haidi")
                                                as ActionTileFx;
                // When the panel has no such effect, or it is not an ActionTileFx, timeTaken keeps
                // its incoming value and nothing plays.
                if (actionTileFx == null)
                {
                    return;
                }

                actionTileFx.Init(new System.Collections.Hashtable()
                                  {
                                          {
                                          "tileCodes", new int[] { model.tileCode }
                                          },
                                  });

                actionTileFx.PlayOnce(null);
                timeTaken = actionTileFx.TimeLength;
            }
        }
    }
}

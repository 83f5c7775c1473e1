/*
 * Shows the reward panel and hands the games to one of two GameRightView instances: the unlock one
 * when any right is new, otherwise the renew one. The returned task completes when that view's
 * timed wait ends.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Nornerio.Bamboo.Hyperlink.Types;
using UnityEngine;

namespace Components.GameEntrance
{
    public class GameRightRewardViewModel
    {
        public bool HasUnlock;
        public IReadOnlyList<GameHyperlink> Games;
    }
    
    public class GameRightRewardView : ModelingView<GameRightRewardViewModel>
    {
        [SerializeField] private GameRightView gameRightUnlockView;
        [SerializeField] private GameRightView gameRightRenewView;

        public override Task UpdateView(GameRightRewardViewModel model)
        {
            gameObject.SetActive(true);
            return model.HasUnlock ? gameRightUnlockView.UpdateView(model.Games) : gameRightRenewView.UpdateView(model.Games);
        }
    }
}

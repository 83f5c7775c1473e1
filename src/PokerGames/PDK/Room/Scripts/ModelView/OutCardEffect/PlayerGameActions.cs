/*
 * Inspector data only. Each group ties a stored scene and action to the objects used when cards
 * are thrown, when they lie on the desktop, the extra effects, and a total time.
 */
using System;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using UnityEngine;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect
{
    using UObject = UnityEngine.Object;

    public class PlayerGameActions : MonoBehaviour
    {
        public GameActionGroup[] Groups;
    }

    [Serializable]
    public class GameActionGroup
    {
        public StoredGameActionScene scene;
        public StoredGameAction action;

        public UObject whenThrow;
        public UObject whenOnDesktop;
        public UObject[] effects;

        public float timeAll;
    }
}

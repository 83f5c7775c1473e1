/*
 * Generic model and base view for game action texts. The model carries the stored scene and action
 * plus a payload of type T, and subclasses of the empty base view pick T and render the model.
 */
using System;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using UnityEngine;
using UnityEngine.UI;

namespace Components.GameAction {
    /// <summary>
    /// 游戏ActionText的Model
    /// </summary>
    public class GameActionModel<T> {
        public StoredGameActionScene Scene;

        public StoredGameAction Action;

        public T Data;
    }

    /// <summary>
    /// 游戏ActionText基类
    /// </summary>
    /// <typeparam name="T">实际Data的类型</typeparam>
    public abstract class GameActionModelingView<T> : ModelingView<GameActionModel<T>> {
    }
}

/*
 * Select phases, plus an interface that is updated and then asked for its phase and position.
 */
using UnityEngine;

namespace Components.WorldInput {

    public enum SelectPhase { Null, Begin, Selecting, End }

    public interface ISelectStatus {

        void UpdateStatus();

        SelectPhase GetSelectPhase();

        Vector3 GetSelectPosition();
    }
}

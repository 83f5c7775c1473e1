/*
 * Carries one update for the operation bar: a hide flag, or a shown bar with an unscaled timeout,
 * whether it stays after timing out, which operations are offered and the callback for the chosen
 * one.
 */
using System;
public class OperationBarModel
{
    public bool show;
    public float unscaledTimeout;
    public bool timeoutStillShow;
    public bool canButt;
    public bool canWin;
    public bool canEat;
    public bool canCancel;

    public Action<OperationBar.Operation> onOperation;

    public OperationBarModel(float unscaledEndTime, bool timeoutStillShow, bool canButt, bool canWin, bool canEat,bool canCancel, Action<OperationBar.Operation> onOperation)
    {
        unscaledTimeout = unscaledEndTime;
        this.timeoutStillShow = timeoutStillShow;
        this.canButt = canButt;
        this.canWin = canWin;
        this.canEat = canEat;
        this.canCancel = canCancel;
        this.onOperation = onOperation;
        show = true;
    }

    public OperationBarModel(bool show)
    {
        this.show = show;
    }
}

using Common;
using GameBase;

/// <summary>
/// Converts a view seat to an angle in degrees. Seat 2 becomes 3 in three-player games, and seats 1
/// and 3 swap for mahjong games.
/// </summary>
public static class TableUtils {
    public static int ViewSeatToAngleIdx(int viewSeat) {
        var minPlayerCount = TOnlineGameInfos.instance().minPlayerCount;

        // 此处的逻辑，解决了3人场只有1、2、4位置的情况，非常怪异
        // 通过将<2>设置为<3>，糊弄过去了，但代价是导致2这个seat无法使用
        if (viewSeat == 2 && minPlayerCount == 3) {
            viewSeat = 3;
        }

        // 麻将特有的需求
        if (GameSigns.IsMahjoneGame(AppController.GameSign)) {
            if (viewSeat == 1) viewSeat = 3;
            else if (viewSeat == 3) viewSeat = 1;
        }

        // 两种可能扇形：
        // 90度平分四份、且72度平分五份
        var division = minPlayerCount == 5 ? 72 : 90; 
        // Seat times 72 for five-player tables, otherwise 90; e.g. mahjong seat 1 becomes 3,
        // giving 270.
        return viewSeat * division;
    }
}

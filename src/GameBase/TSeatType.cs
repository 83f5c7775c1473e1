namespace GameBase
{
    /// <summary>
    /// A seat as seen from the local player: the offset GameImport.getSeatTypeBySeatIdx gives,
    /// (selfSeat - seat) mod playerCount, so 0 is the local seat, 1 the seat before it (on the
    /// left, play going counter-clockwise), and the seat after it is the last value (on the right:
    /// 2 at a three-seat table, 3 at a four-seat one, where 2 is the seat opposite). -1 is no seat.
    /// The game parts name the same values in their own words; each name below is one they use.
    /// </summary>
    public enum TSeatType
    {
        stInvalid = -1,
        Invalid = stInvalid,
        None = stInvalid,
        NONE = stInvalid,
        seatNone = stInvalid,

        stSelf = 0,
        Self = stSelf,
        self = stSelf,
        SELF = stSelf,
        Me = stSelf,
        TSeatMy = stSelf,
        e_SeatSelf = stSelf,
        ST = stSelf,
        P0 = stSelf,
        Seat1 = stSelf,
        CENTER = stSelf,
        eMid = stSelf,
        stHost = stSelf,
        ADMIN = stSelf,
        South = stSelf,
        kTSeatSouth = stSelf,
        /// <summary>SDH names the local seat Left (its screen layout).</summary>
        Left = stSelf,

        TSeatLeft = 1,
        P1 = TSeatLeft,
        kTSeatWest = TSeatLeft,

        sit2 = 2,
        P2 = sit2,
        third = sit2,
        North = sit2,
        kTSeatNorth = sit2,
        /// <summary>The seat after the local one at a three-seat table.</summary>
        TSeatRight = sit2,
        Right = sit2,

        /// <summary>The seat after the local one at a four-seat table.</summary>
        P3 = 3,
        kTSeatEast = P3,
    }
}

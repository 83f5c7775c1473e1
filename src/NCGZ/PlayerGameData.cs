/*
 * Holds one player's round card counts and score components, with int.MinValue (or
 * WinGrade.Invalid for grade) marking a field as unset. A partial update arrives as a value whose
 * unset fields are skipped by AssignChangesOnly, which copies the set fields and records in the
 * nested Changes how far gotScore and dunCount moved. Equality compares the eleven scalar fields
 * and not changes, so IsEmpty holds when every one of them carries its unset marker.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace NCGZ {
[System.Serializable]
public struct PlayerGameData {
  public int handCardCount;
  public int dunCount;
  public int jokerCount;
  public WinGrade grade;
  public int baseScore;
  public int gotScore;
  public int givenScore;
  public int dunScore;
  public int jokerScore;
  public int gradeScore;
  public int totalScore;

  /// <summary>
  /// Every field is set to its unset marker, so this value serves as the IsEmpty reference and,
  /// passed to AssignChangesOnly, updates nothing.
  /// </summary>
  public static readonly PlayerGameData Empty = new PlayerGameData
  {
    handCardCount = int.MinValue,
    dunCount = int.MinValue,
    jokerCount = int.MinValue,
    grade = WinGrade.Invalid,
    baseScore = int.MinValue,
    gotScore = int.MinValue,
    givenScore = int.MinValue,
    dunScore = int.MinValue,
    jokerScore = int.MinValue,
    gradeScore = int.MinValue,
    totalScore = int.MinValue,
    changes = Changes.Empty
  };

  /// <summary>
  /// Field-by-field copy that also carries over the recorded changes.
  /// </summary>
  public PlayerGameData(PlayerGameData src) {
    this.handCardCount = src.handCardCount;
    this.dunCount = src.dunCount;
    this.jokerCount = src.jokerCount;
    this.grade = src.grade;
    this.baseScore = src.baseScore;
    this.gotScore = src.gotScore;
    this.givenScore = src.givenScore;
    this.dunScore = src.dunScore;
    this.jokerScore = src.jokerScore;
    this.gradeScore = src.gradeScore;
    this.totalScore = src.totalScore;
    this.changes = src.changes;
  }

  /// <summary>
  /// Applies a partial update. changes is reset first, so a field missing from delta leaves its
  /// difference at zero. Only dunCount and gotScore record a difference, taken before the
  /// overwrite: dunCount 2 with delta.dunCount 5 leaves changes.dunCount at 3 and dunCount at 5.
  /// Every other set field is simply overwritten.
  /// </summary>
  public void AssignChangesOnly(PlayerGameData delta) {
    ClearChanges();
    if (delta.handCardCount != int.MinValue) {
      this.handCardCount = delta.handCardCount;
    }
    if (delta.dunCount != int.MinValue) {
      // The subtraction has to come before the assignment, or the recorded difference would always
      // be zero.
      changes.dunCount = delta.dunCount - this.dunCount;
      this.dunCount = delta.dunCount;
    }
    if (delta.jokerCount != int.MinValue) {
      this.jokerCount = delta.jokerCount;
    }
    if (delta.grade != WinGrade.Invalid) {
      this.grade = delta.grade;
    }
    if (delta.baseScore != int.MinValue) {
      this.baseScore = delta.baseScore;
    }
    if (delta.gotScore != int.MinValue) {
      changes.gotScore = delta.gotScore - this.gotScore;
      this.gotScore = delta.gotScore;
    }
    if (delta.givenScore != int.MinValue) {
      this.givenScore = delta.givenScore;
    }
    if (delta.dunScore != int.MinValue) {
      this.dunScore = delta.dunScore;
    }
    if (delta.jokerScore != int.MinValue) {
      this.jokerScore = delta.jokerScore;
    }
    if (delta.gradeScore != int.MinValue) {
      this.gradeScore = delta.gradeScore;
    }
    if (delta.totalScore != int.MinValue) {
      this.totalScore = delta.totalScore;
    }
  }

  public bool IsEmpty {
    // Goes through Equals, which ignores changes, so a value whose fields are all unset still
    // counts as empty even if it has recorded changes.
    get { return this == Empty; }
  }

  public void ClearChanges() {
    changes = Changes.Empty;
  }

  public Changes changes;

  [System.Serializable]
  public struct Changes {
    public int gotScore;
    public int dunCount;

    public static Changes Empty = new Changes { gotScore = 0, dunCount = 0 };
  }

  public override bool Equals(object obj) {
    if (obj == null) {
      return false;
    }
    if (!(obj is PlayerGameData)) {
      return false;
    }
    PlayerGameData arg = (PlayerGameData)obj;
    return     handCardCount == arg.handCardCount
            && dunCount == arg.dunCount
            && jokerCount == arg.jokerCount
            && grade == arg.grade
            && baseScore == arg.baseScore
            && gotScore == arg.gotScore
            && givenScore == arg.givenScore
            && dunScore == arg.dunScore
            && jokerScore == arg.jokerScore
            && gradeScore == arg.gradeScore
            && totalScore == arg.totalScore;
  }

  public override int GetHashCode() {
    return base.GetHashCode();
  }

  public static bool operator ==(PlayerGameData a, PlayerGameData b) {
    if ((object)a == null) {
      return (object)b == null;
    }
    return a.Equals(b);
  }

  public static bool operator !=(PlayerGameData a, PlayerGameData b) {
    return !(a == b);
  }
}
}

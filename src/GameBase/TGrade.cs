/*
 * Player level with current and required experience. The static comparisons tell an experience
 * gain apart from a level-up between two snapshots.
 */
using UnityEngine;
namespace GameBase
{
    //服务器等级.
    [System.Serializable]
    public struct TGrade
    {
        public int grade;				//玩家等级
        public ulong curExp;			//玩家当前经验
        public ulong upgradeExp;		//玩家升级经验

        public void reset()
        {
            grade    = 0;
            curExp   = 0;
            // 1 keeps GetProgress from dividing by zero on a reset grade.
            upgradeExp = 1;
        }

        public float GetProgress()
        {
            // Example: 30 of 120 gives 0.25. A float division by zero yields infinity or NaN
            // rather than throwing.
            return curExp / (float)upgradeExp;
        }

        public bool IsValid()
        {
            // A grade with zero current experience counts as invalid.
            return curExp > 0 && upgradeExp != 0;
        }

        public static bool IsGainExperience(TGrade oldGrade, TGrade updateGrade)
        {
            // True only within the same level; a level change is reported by IsUpdateGrade
            // instead.
            return oldGrade.grade == updateGrade.grade &&
                oldGrade.curExp < updateGrade.curExp;
        }

        public static bool IsUpdateGrade(TGrade oldGrade, TGrade updateGrade)
        {
            return updateGrade.grade > oldGrade.grade;
        }

        public static bool AreSame(TGrade oldGrade, TGrade updateGrade)
        {
            // upgradeExp is not compared.
            return oldGrade.grade == updateGrade.grade &&
                oldGrade.curExp == updateGrade.curExp;
        }

        public override string ToString()
        {
            // Example: "5[30/120]".
            return string.Format("{0}[{1}/{2}]", grade, curExp, upgradeExp);
        }
    }
}

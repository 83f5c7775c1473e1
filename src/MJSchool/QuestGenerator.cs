/*
 * Delegate type that builds a Question from a pool of ints and a QuestionConfig.
 */
using System.Collections.Generic;
using UnityEngine;
using Logger = DebugWrapper.Logger;
using static DebugWrapper;

namespace MJSchool
{
    public delegate Question QuestionGenFunc(IEnumerable<int> pool, QuestionConfig cfg);
}

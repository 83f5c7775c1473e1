/*
 * Carries the callback that shows or hides an entrance, called with the wanted visibility.
 */
using System;

namespace Home3D
{
    public class EntranceVisibilityDelegateModel
    {
        public Action<bool> SetEntranceVisibilityDelegate;
    }
}

namespace Components.UserReport
{
    public partial class UserReportCtrler
    {
        /// <summary>
        /// Sends the feedback held back during the game, then empties the list.
        /// </summary>
        private void ClearFeadbackList()
        {
            foreach (var feadback in _feadbacks)
            {
                SendFeadback(feadback);
            }
            _feadbacks.Clear();
        }
    }
}

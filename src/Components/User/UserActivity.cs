using Nornerio.Bamboo.Hyperlink;

namespace Components.User
{
    /// <summary>
    /// A user's latest activity: where the user is and what happened there.
    /// </summary>
    public class UserActivity
    {
        public string UserName { get; set; }

        public IHyperlink Location { get; set; }

        public string Message { get; set; }

        public UserActivityType Type { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Team;

namespace Consortia.View
{
    /// <summary>
    /// The member list; a leader can kick members (kickMembersCall answers with the names removed and whether all were).
    /// </summary>
    public class ConsortiaMembersView : ModelingView<ConsortiaMembersView.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.memberList != null);
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isSelfLeader;
            public string leaderName;
            public TeamMember[] memberList;
            public Action<List<string>, Action<List<string>, bool>> kickMembersCall;
            public Action returnCall;
        }

    }
}

/*
 * Carries one update for the eat-match popup chain: a hide flag, or the hit card, option tree and
 * callback for the final pick.
 */
using System;
using System.Collections.Generic;
using ScripCardType;

public class EataMatchModel
{
    public bool show;
    public TScripCardNo hitCard;
    public List<TEatType>[] eatTypeTree;
    public Action<TEatType[]> onMatch;

    public EataMatchModel(bool show)
    {
        this.show = show;
    }

    public EataMatchModel(TScripCardNo hitCard, List<TEatType>[] eatTypeTree, Action<TEatType[]> onMatch)
    {
        this.hitCard = hitCard;
        this.eatTypeTree = eatTypeTree;
        this.onMatch = onMatch;
        show = true;
    }
}

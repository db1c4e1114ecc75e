/*
 * Serializable rebar categories: U/V and reinforcing rebar, per-view rebar, hole and hoist
 * reinforcement, free and prestress rebar, numbered zero to sixteen in declaration order.
 */
using System;

namespace PCBIM.Helper.Wpf
{
    [Serializable]
    public enum RebarType
    {
        RebarU,
        RebarV,
        ReinforceRebarStartU,
        ReinforceRebarEndU,
        ReinforceRebarStartV,
        ReinforceRebarEndV,

        FrontViewRebarU,
        FrontViewRebarV,
        LeftViewRebarU,
        LeftViewRebarV,
        RightViewRebarU,
        RightViewRebarV,

        HoleReinforceRebarU,
        HoleReinforceRebarV,
        HoistReinforceRebar,

        FreeRebar,
        
        PrestressRebar
    }
}

/*
 * Declares a debug action class that adds nothing to ActionBase.
 */
using LansaNo.App;
using LansaNo.App.Action;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.Develop
{
    public class PhaseTest : LansaNo.Utility.ActionBase
    {
    }
}

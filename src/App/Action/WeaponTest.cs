/*
 * Declares an action class that adds nothing to ActionBase.
 */
using LansaNo.App;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    public class WeaponTest : LansaNo.Utility.ActionBase
    {
    }
}

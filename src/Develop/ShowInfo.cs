/*
 * Declares an empty behaviour class for showing debug information.
 */
using UnityEngine;
using LansaNo.App.Action;

namespace LansaNo.Develop
{
    public class ShowInfo : MonoBehaviour
    {
    }
}

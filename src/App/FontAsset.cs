/*
 * Exposes a Font assigned in the Unity inspector through the read-only Data property.
 */
using UnityEngine;

namespace LansaNo.App
{
    public class FontAsset : MonoBehaviour
    {
        [SerializeField] Font _Font; public Font Data => _Font;
    }
}

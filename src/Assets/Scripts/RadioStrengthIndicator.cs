/*
 * Declares a MonoBehaviour component with no fields or code of its own.
 */
using Assets.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class RadioStrengthIndicator : MonoBehaviour
    {
    }
}

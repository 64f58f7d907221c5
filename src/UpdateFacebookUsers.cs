/*
 * Declares an empty component that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using DG.Tweening;
using SimpleJSON;

public class UpdateFacebookUsers : MonoBehaviour
{
    
}

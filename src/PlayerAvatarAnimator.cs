/*
 * Bobs the object forever in local space, moving it 0.05 units down over 0.5 s and then 0.05 units
 * up over 0.5 s.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerAvatarAnimator : MonoBehaviour
{
    float animTime = 0.5f;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(AnimateAvatar());
    }

    // Update is called once per frame
    void Update()
    {

    }

    System.Collections.IEnumerator AnimateAvatar()
    {
        while (true)
        {
            // Each target is taken from the position at the moment the tween starts.
            transform.DOLocalMove(transform.localPosition - new Vector3(0, 0.05f, 0), animTime);
            yield return new WaitForSeconds(animTime);
            transform.DOLocalMove(transform.localPosition + new Vector3(0, 0.05f, 0), animTime);
            yield return new WaitForSeconds(animTime);
        }
    }
}

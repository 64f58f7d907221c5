/*
 * Makes the menu tree sway forever with DOTween, from a coroutine started in Start.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MainMenuAnimations : MonoBehaviour
{
    public GameObject tree;
    private float treeAnimBaseSpeed = 5f;
    void Start()
    {
        StartCoroutine(AnimateTree());
    }

    IEnumerator AnimateTree()
    {
        // Each pass lasts 10 s in 2.5 s steps while every tween lasts 5 s, so each tween ends just
        // as its reverse begins. X grows and z tilts to 2° from 0 to 5 s, and Y grows from 2.5 to
        // 7.5 s. Each then returns over the next 5 s.
        while(true)
        {
            tree.transform.DOScaleX(1.05f ,treeAnimBaseSpeed).SetEase(Ease.InOutQuad);
            tree.transform.DORotate(new Vector3(0,0,2) ,treeAnimBaseSpeed);
            yield return new WaitForSeconds(treeAnimBaseSpeed/2);
            tree.transform.DOScaleY(1.05f, treeAnimBaseSpeed).SetEase(Ease.InOutQuad);
            yield return new WaitForSeconds(treeAnimBaseSpeed/2);
            tree.transform.DORotate(new Vector3(0, 0, 0) ,treeAnimBaseSpeed);
            tree.transform.DOScaleX(1f, treeAnimBaseSpeed).SetEase(Ease.InOutQuad);
            yield return new WaitForSeconds(treeAnimBaseSpeed/2);
            tree.transform.DOScaleY(1f, treeAnimBaseSpeed).SetEase(Ease.InOutQuad);
            yield return new WaitForSeconds(treeAnimBaseSpeed/2);
        }
    }
}

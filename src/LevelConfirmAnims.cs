/*
 * Shows a level's confirmation panel. Each time the object is enabled, it sets each spell's
 * buy-or-use state from the inventory counts, reads the level's saved star result and plays a
 * timed intro, and keeps the play button pulsing. The intro first hides the stars and shrinks the
 * three spell panels to zero. It then runs the star sequence as its own coroutine while the spell
 * panels grow in one after another. OnDisable completes every running DOTween tween, not only this
 * panel's, so they all snap to their end values.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelConfirmAnims : MonoBehaviour
{
    public GameObject PlayButton;
    public GameObject spellsBg;

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public Text fireAmmoSpellText;
    public Text fireBallSpellText;
    public Text slowDownSpellText;

    public GameObject fireBallBuy;
    public GameObject fireAmmoBuy;
    public GameObject slowDownBuy;

    public GameObject useFireBall;
    public GameObject useFireAmmo;
    public GameObject useSlowDown;

    public GameObject fireBallSpells;
    public GameObject fireAmmoSpells;
    public GameObject slowDownSpells;


    private void OnEnable()
    {
        // Spell states are set before the intro so the panels that grow in already show the right
        // buttons and counts.
        SetSpellElements();
        CalculateStars();
        StartCoroutine(AnimatePlayButton());
    }
    private void OnDisable()
    {
        DOTween.CompleteAll();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CalculateStars()
    {
        // The saved value is read as a star count and bucketed: 3 or more gives three stars, 2
        // gives two and 1 gives one. Zero, a negative value or a missing key (GetInt returns 0)
        // gives none.
        if (PlayerPrefs.GetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed") > 2)
        {
            StartCoroutine(BeginAminations(3));

        }
        else if (PlayerPrefs.GetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed") > 1)
        {
            StartCoroutine(BeginAminations(2));
        }
        else if (PlayerPrefs.GetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed") > 0)
        {
            StartCoroutine(BeginAminations(1));
        }
        else
            StartCoroutine(BeginAminations(0));
    }
    IEnumerator BeginAminations(int starCount)
    {
        // Resetting first makes every enable replay from hidden stars and zero-scale panels, not
        // from the previous run's end state.
        SetBeforeAnimConditions();
        yield return new WaitForSeconds(0.2f);
        //Animate Stars
        StartCoroutine(AnimateStars(starCount));

        // Spell panels appear in the order fire ammo, fire ball, slow down. Each grows over 0.2 s,
        // gets a punch, and the next starts 0.1 s later, so counted from this point they begin at
        // 0, 0.3 and 0.6 s.
        AnimateObject(fireAmmoSpells.transform, 0.2f);
        yield return new WaitForSeconds(0.2f);
        // The second argument is the punch duration; vibrato 1 and elasticity 1 give a single
        // overshoot back to the starting scale.
        fireAmmoSpells.transform.DOPunchScale(Vector3.one * 0.1f, 25, 1, 1);

        yield return new WaitForSeconds(0.1f);
        AnimateObject(fireBallSpells.transform, 0.2f);
        yield return new WaitForSeconds(0.2f);
        fireBallSpells.transform.DOPunchScale(Vector3.one * 0.1f, 25, 1, 1);

        yield return new WaitForSeconds(0.1f);
        AnimateObject(slowDownSpells.transform, 0.2f);
        yield return new WaitForSeconds(0.2f);
        slowDownSpells.transform.DOPunchScale(Vector3.one * 0.1f, 25, 1, 1);
    }
    IEnumerator AnimateStars(int starcount)
    {
        // Each star grows over this time and then punches. The next star starts 0.1 s after that
        // punch begins, so with three stars they start at 0, 0.2 and 0.4 s and their punches
        // overlap.
        float starAnimTime = 0.1f;
        switch (starcount)
        {
            // With no stars earned nothing plays, and the stars stay hidden from
            // SetBeforeAnimConditions.
            case 0:
                break;
            case 1:
                SoundManager.Instance.PlaySound(SoundTypes.STARGAINED);
                AnimateStar(star1, starAnimTime);
                yield return new WaitForSeconds(starAnimTime);
                ShakeStar(star1, 0.5f);
                break;
            case 2:
                SoundManager.Instance.PlaySound(SoundTypes.STARGAINED);
                AnimateStar(star1, starAnimTime);
                yield return new WaitForSeconds(starAnimTime);
                ShakeStar(star1, 0.5f);

                yield return new WaitForSeconds(0.1f);
                SoundManager.Instance.PlaySound(SoundTypes.STARGAINED);
                AnimateStar(star2, starAnimTime);
                yield return new WaitForSeconds(starAnimTime);
                ShakeStar(star2, 0.5f);
                break;
            case 3:
                SoundManager.Instance.PlaySound(SoundTypes.STARGAINED);
                AnimateStar(star1, starAnimTime);
                yield return new WaitForSeconds(starAnimTime);
                ShakeStar(star1, 0.5f);

                yield return new WaitForSeconds(0.1f);
                SoundManager.Instance.PlaySound(SoundTypes.STARGAINED);
                AnimateStar(star2, starAnimTime);
                yield return new WaitForSeconds(starAnimTime);
                ShakeStar(star2, 0.5f);

                yield return new WaitForSeconds(0.1f);
                SoundManager.Instance.PlaySound(SoundTypes.STARGAINED);
                AnimateStar(star3, starAnimTime);
                yield return new WaitForSeconds(starAnimTime);
                ShakeStar(star3, 0.5f);
                break;
            default:
                break;
        }
        yield return new WaitForSeconds(1f);
    }

    private void ShakeStar(GameObject star, float animTime)
    {
        // A punch returns to the starting scale, so the star ends at the scale of 1 that
        // AnimateStar tweened to.
        star.transform.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), animTime, 10, 1);
    }

    private void AnimateStar(GameObject star, float animTime)
    {
        star.SetActive(true);
        // Forcing zero scale before the tween makes the star grow from nothing even if an earlier
        // run left it at full size.
        star.transform.localScale = Vector3.zero;

        star.transform.DOScale(1, animTime);

    }
    public void SetSpellElements()
    {
        // All three spells follow the same rule. A positive inventory hides the buy button and
        // shows the use button with the count, so an inventory of 3 shows "3". Zero or less shows
        // only the buy button.
        if (GameConstants.Instance.FireAmmoInventory > 0)
        {
            fireAmmoBuy.SetActive(false);
            useFireAmmo.SetActive(true);
            fireAmmoSpellText.gameObject.SetActive(true);
            fireAmmoSpellText.text = GameConstants.Instance.FireAmmoInventory.ToString();
        }
        else
        {
            useFireAmmo.SetActive(false);
            fireAmmoBuy.SetActive(true);
            fireAmmoSpellText.gameObject.SetActive(false);
        }
        if (GameConstants.Instance.FireBallInventory > 0)
        {
            fireBallBuy.SetActive(false);
            useFireBall.SetActive(true);
            fireBallSpellText.gameObject.SetActive(true);
            fireBallSpellText.text = GameConstants.Instance.FireBallInventory.ToString();
        }
        else
        {
            useFireBall.SetActive(false);
            fireBallBuy.SetActive(true);
            fireBallSpellText.gameObject.SetActive(false);
        }
        if (GameConstants.Instance.SlowDownInventory > 0)
        {
            slowDownBuy.SetActive(false);
            useSlowDown.SetActive(true);
            slowDownSpellText.gameObject.SetActive(true);
            slowDownSpellText.text = GameConstants.Instance.SlowDownInventory.ToString();
        }
        else
        {
            useSlowDown.SetActive(false);
            slowDownBuy.SetActive(true);
            slowDownSpellText.gameObject.SetActive(false);
        }
    }

    private void AnimateObject(Transform animObject, float time)
    {
        animObject.localScale = Vector3.zero;

        animObject.DOScale(1, time);
    }

    void SetBeforeAnimConditions()
    {
        fireBallSpells.transform.localScale = Vector3.zero;
        fireAmmoSpells.transform.localScale = Vector3.zero;
        slowDownSpells.transform.localScale = Vector3.zero;

        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);

    }
    IEnumerator AnimatePlayButton()
    {
        // Loops for as long as the coroutine runs. Each pass starts a 1 s punch with three
        // vibrations and waits 1 s, so the punches follow back to back.
        while (true)
        {
            PlayButton.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 1, 3, 1);
            yield return new WaitForSeconds(1);
        }
    }

}

/*
 * Runs the level-won sequence. On enable it grades the finished level into zero to three stars. It
 * then plays a timed chain of DOTween scale and punch tweens for the title, the score label and
 * each earned star, moves the armadillo aside and unfolds the leaderboard. The confirm button
 * starts the exit path, which sets a skip flag so the leaderboard does not open if the intro is
 * still running. The exit path then swaps in the skate animation and whites out the screen. Last,
 * it either opens a gift panel or shows an interstitial and loads the level select scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameWonExecutions : MonoBehaviour {

    public GameObject watchAdButton;
    public CanvasGroup whiteOutGroup;
    public CanvasGroup gameWonAnimGroup;
    public GameObject gameWonArmadilloPos;
    public Image passingBgColor;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public ParticleSystem star1Placed;
    public ParticleSystem star2Placed;
    public ParticleSystem star3Placed;
    public GameObject levelCompleteImage;
    public GameObject levelCompleteTimeLabel;
    public Text levelCompleteTimeText;
    public GameObject leaderBoard;
    public UserChecker lbChecker;
    public GameObject starBg;
    public GameObject gameWonBg;
    /// <summary>
    /// Set after the first grading, so enabling the panel again on a non-endless level skips the
    /// star animation; endless levels ignore it and replay every time.
    /// </summary>
    private bool isScoreCalculationComplete = false;
    /// <summary>
    /// Fade length in seconds for the won panel and its anim group when the exit path starts.
    /// </summary>
    private float animTotalTime = .2f;
    /// <summary>
    /// Filled in by EndGameExecutions from the skate clip length; the white-out runs for twice this
    /// value.
    /// </summary>
    private float fadeOutTotalTime;
    private int randomGiftNumber;
    /// <summary>
    /// Raised by EndGameExecutions so a leaderboard reveal that has not happened yet is skipped.
    /// </summary>
    private bool isSkipAnimsPressed = false;

    // Use this for initialization
    void OnEnable () {
        CalculateScore ();
        lbChecker = leaderBoard.GetComponent<UserChecker> ();
    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Bonus levels compare a score where higher is better: at or above the hard target gives 3
    /// stars, at or above medium gives 2. Normal levels compare the finish time where lower is
    /// better: with hard 30 and medium 45, a time of 40 fails the first test, passes the second and
    /// gives 2 stars, while 50 gives 1. Every graded non-endless level earns at least one star.
    /// </summary>
    void CalculateScore () {
        if (GameManager.Instance.isEndlessLevel) {
            // Endless levels have no targets, so the star slots are hidden and the sequence runs
            // with zero stars.
            star1.transform.parent.gameObject.SetActive (false);
            star2.transform.parent.gameObject.SetActive (false);
            star3.transform.parent.gameObject.SetActive (false);
            SoundManager.Instance.PlaySound (SoundTypes.GAMEWONHIGH);
            StartCoroutine (SetStars (0));
        } else if (!isScoreCalculationComplete) {
            if (GameManager.Instance.isBonusLevel) {
                if (GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel >= GameManager.Instance.currentLevelHardTime) {
                    SoundManager.Instance.PlaySound (SoundTypes.GAMEWONHIGH);
                    StartCoroutine (SetStars (3));
                } else if (GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel >= GameManager.Instance.currentLevelMediumTime) {
                    SoundManager.Instance.PlaySound (SoundTypes.GAMEWONLOW);
                    StartCoroutine (SetStars (2));
                } else {
                    SoundManager.Instance.PlaySound (SoundTypes.GAMEWONLOW);
                    StartCoroutine (SetStars (1));
                }
            } else {
                if (GameManager.Instance.currentLevelEndTime <= GameManager.Instance.currentLevelHardTime) {
                    SoundManager.Instance.PlaySound (SoundTypes.GAMEWONHIGH);
                    StartCoroutine (SetStars (3));
                } else if (GameManager.Instance.currentLevelEndTime <= GameManager.Instance.currentLevelMediumTime) {
                    SoundManager.Instance.PlaySound (SoundTypes.GAMEWONLOW);
                    StartCoroutine (SetStars (2));
                } else {
                    SoundManager.Instance.PlaySound (SoundTypes.GAMEWONLOW);
                    StartCoroutine (SetStars (1));
                }
            }
        }
        isScoreCalculationComplete = true;
        // The shown number comes from GameManager's own CalculateScore, not from the star count,
        // and is written on every enable.
        levelCompleteTimeText.text = GameManager.Instance.CalculateScore ().ToString ();
    }

    /// <summary>
    /// The background grows over 0.25 s, then the title grows and is punched halfway through, then
    /// the time label does the same, taking 0.75 s in all before any star. Stars are hidden first
    /// so only earned ones appear.
    /// </summary>
    IEnumerator SetStars (int startcount) {
        gameWonBg.transform.localScale = Vector3.zero;
        gameWonBg.transform.DOScale (1, .25f);
        star1.SetActive (false);
        star2.SetActive (false);
        star3.SetActive (false);
        yield return new WaitForSeconds (.25f);
        levelCompleteImage.transform.localScale = Vector3.zero;
        levelCompleteTimeLabel.transform.localScale = Vector3.zero;
        levelCompleteImage.transform.DOScale (1, .25f);
        yield return new WaitForSeconds (.125f);
        levelCompleteImage.transform.DOPunchScale (new Vector3 (.35f, .35f, .35f), 1, 7, 1);
        yield return new WaitForSeconds (.25f);
        levelCompleteTimeLabel.transform.DOScale (1, .25f);
        yield return new WaitForSeconds (.125f);
        levelCompleteTimeLabel.transform.DOPunchScale (new Vector3 (.15f, .15f, .15f), 1, 7, 1);
        yield return new WaitForSeconds (.25f);

        // Each earned star flies in and lands 0.25 s later with a particle burst, a shake and a
        // title punch whose strength rises per star (0.12, 0.22, 0.32); stars follow each other
        // every 0.5 s. Case 0 adds nothing.
        switch (startcount) {
            case 0:

                break;
            case 1:
                SoundManager.Instance.PlaySound (SoundTypes.STARGAINED);
                AnimateStar (star1);
                yield return new WaitForSeconds (.25f);
                levelCompleteImage.transform.DOPunchScale (new Vector3 (.12f, .12f, .12f), .5f, 7, 1);
                star1Placed.Play ();
                ShakeStar (star1);
                break;
            case 2:
                SoundManager.Instance.PlaySound (SoundTypes.STARGAINED);
                AnimateStar (star1);
                yield return new WaitForSeconds (.25f);
                levelCompleteImage.transform.DOPunchScale (new Vector3 (.12f, .12f, .12f), .5f, 7, 1);
                star1Placed.Play ();
                ShakeStar (star1);
                yield return new WaitForSeconds (.25f);
                SoundManager.Instance.PlaySound (SoundTypes.STARGAINED);
                AnimateStar (star2);
                yield return new WaitForSeconds (.25f);
                levelCompleteImage.transform.DOPunchScale (new Vector3 (.22f, .22f, .22f), .5f, 7, 1);
                star2Placed.Play ();
                ShakeStar (star2);
                break;
            case 3:
                SoundManager.Instance.PlaySound (SoundTypes.STARGAINED);
                AnimateStar (star1);
                yield return new WaitForSeconds (.25f);
                levelCompleteImage.transform.DOPunchScale (new Vector3 (.12f, .12f, .12f), .5f, 7, 1);
                star1Placed.Play ();
                ShakeStar (star1);
                yield return new WaitForSeconds (.25f);
                SoundManager.Instance.PlaySound (SoundTypes.STARGAINED);
                AnimateStar (star2);
                yield return new WaitForSeconds (.25f);
                levelCompleteImage.transform.DOPunchScale (new Vector3 (.22f, .22f, .22f), .5f, 7, 1);
                star2Placed.Play ();
                ShakeStar (star2);
                yield return new WaitForSeconds (.25f);
                SoundManager.Instance.PlaySound (SoundTypes.STARGAINED);
                AnimateStar (star3);
                yield return new WaitForSeconds (.25f);
                levelCompleteImage.transform.DOPunchScale (new Vector3 (.32f, .32f, .32f), .5f, 7, 1);
                star3Placed.Play ();
                ShakeStar (star3);
                break;
        }

        yield return new WaitForSeconds (1);
        StartCoroutine (AnimateArmadilloAnimToLeaderBoard ());
    }

    /// <summary>
    /// Squashes the leaderboard's first child to zero height while the armadillo shrinks to 0.6 and
    /// slides to its anchor in 0.1 s, then unfolds that child to full height over 0.25 s unless the
    /// exit path has begun.
    /// </summary>
    public IEnumerator AnimateArmadilloAnimToLeaderBoard () {
        leaderBoard.transform.GetChild (0).transform.localScale = new Vector3 (1f, 0f, 1f);
        GameManager.Instance.inGameAnims.armGameWonAnim.transform.DOScale (.6f, .1f);
        GameManager.Instance.inGameAnims.armGameWonAnim.transform.DOMove (gameWonArmadilloPos.transform.position, .1f);
        yield return new WaitForSeconds (.1f);
        if (!isSkipAnimsPressed) {
            leaderBoard.SetActive (true);
            leaderBoard.transform.GetChild (0).DOScaleY (1f, .25f);
        }
    }

    void ShakeStar (GameObject star) {
        star.transform.DOPunchScale (new Vector3 (.25f, .25f, .25f), .5f, 10, 1);
    }

    /// <summary>
    /// Each star starts 5000 units off its resting local position (star1 to the left, star2 above,
    /// star3 to the right; any other object gets no offset) at ten times its size. It then tweens
    /// back to that position and to scale 1 in 0.25 s. The resting position is read when the method
    /// is called, so the star must sit at its layout spot at that moment.
    /// </summary>
    void AnimateStar (GameObject star) {
        Vector3 startPos;
        Vector3 posOffset = Vector3.zero;

        if (star == star1) {
            posOffset = new Vector3 (-5000, 0, 0);
        } else if (star == star2) {
            posOffset = new Vector3 (0, 5000, 0);
        } else if (star == star3) {
            posOffset = new Vector3 (5000, 0, 0);
        }
        star.SetActive (true);
        startPos = star.transform.localPosition;
        star.transform.localPosition = startPos + posOffset;
        star.transform.localScale = new Vector3 (10, 10, 10);

        star.transform.DOLocalMove (startPos, .25f);
        star.transform.DOScale (1, .25f);
    }

    public void ConfirmGameWonButton () {
        StartCoroutine(EndGameExecutions());
    }

    /// <summary>
    /// Fades the won panel and hands the armadillo's position to the skate animator; after the 0.2
    /// s fade it starts the skate clip.
    /// </summary>
    IEnumerator EndGameExecutions(){
        starBg.SetActive(true);
        isSkipAnimsPressed = true;
        gameWonBg.GetComponent<CanvasGroup>().DOFade(0, animTotalTime);
        gameWonAnimGroup.DOFade(0, animTotalTime);
        GameManager.Instance.inGameAnims.armGameWonAnim.gameObject.SetActive(false);
        GameManager.Instance.inGameAnims.armSkateAnim.gameObject.SetActive(true);
        GameManager.Instance.inGameAnims.armSkateAnim.transform.localPosition = GameManager.Instance.inGameAnims.armGameWonAnim.transform.localPosition;
        GameManager.Instance.inGameAnims.armSkateAnim.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(animTotalTime);
        GameManager.Instance.inGameAnims.armSkateAnim.Play("ArmSkateAnim");
        // Waiting a frame lets the animator enter the new state, so the length read next belongs
        // to the skate clip.
        yield return new WaitForEndOfFrame();
        fadeOutTotalTime = GameManager.Instance.inGameAnims.armSkateAnim.GetCurrentAnimatorStateInfo(0).length;
        // The white-out runs for twice the clip length with an OutCirc ease, so it is already
        // mostly opaque when the skate object is hidden at the clip's end.
        whiteOutGroup.DOFade(1, fadeOutTotalTime * 2).SetEase(Ease.OutCirc);
        SoundManager.Instance.PlaySound(SoundTypes.ARPEFFECT);
        yield return new WaitForSeconds(fadeOutTotalTime);
        GameManager.Instance.inGameAnims.armSkateAnim.gameObject.SetActive(false);
        if (!GameManager.Instance.isEndlessLevel){
            // Integer Random.Range excludes the upper bound, so it yields 0 to 99; values 0 to 14
            // open the gift panel, a 15 percent chance on non-endless levels.
            randomGiftNumber = Random.Range(0, 100);
            if (randomGiftNumber < 15){
                // Without a ready rewarded video, the gift panel's watch-ad button is hidden.
                if(!GameManager.Instance.inGameUIManager.IsUnityAdsVideoReady()){
                    watchAdButton.SetActive(false);
                }
                SoundManager.Instance.PlaySound(SoundTypes.GIFTGAINED);
                GameManager.Instance.inGameUIManager.ActivateInGamePanel(InGamePanels.GIFTGAINED);
            }
            else{
                DisplayAdsIfProperAndJumpToProperScene();
            }
        }
        else{
            DisplayAdsIfProperAndJumpToProperScene();
        } 
    }

    /// <summary>
    /// Leaves the level: it shows an interstitial, stops the level timer and turns off bonus
    /// effects. It then restores a time scale of 1 so the next scene is not paused or slowed, and
    /// loads the level select scene.
    /// </summary>
    void DisplayAdsIfProperAndJumpToProperScene(){
        CustomAdsManager.Instance.ShowInterstitial ();
        GameManager.Instance.isCountingTime = false;
        GameManager.Instance.bonusManager.DeactivateBonusEffectsOnPLayerLose();
        Time.timeScale = 1;
        SceneManager.LoadScene("SelectLevelScene");
    }
}

/*
 * Shows the result screen. Awake copies the two scores from ResultContainer. A coroutine then
 * counts the lower score up first and the higher second, shrinks the question-mark image, and
 * marks winner and loser (or both as winners on a tie) with a sound. Last, it applies each
 * player's skin material to their panel. Throughout, index 0 of uiList is player 1 and index 1 is
 * player 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetResultText : MonoBehaviour
{
    /// <summary>
    /// Must hold at least two entries, because indexes 0 and 1 are used directly.
    /// </summary>
    [SerializeField] private List<UIList> uiList;
    [SerializeField] private SkinContainer skinContainer;

    [SerializeField] private Sprite winnerImage;
    [SerializeField] private Sprite loseImage;
    [SerializeField] private GameObject hatenaImage;

    /// <summary>
    /// Scale and local position given to the winner's judge image; the loser's image keeps its own
    /// layout.
    /// </summary>
    private Vector3 winnerFixVec = new Vector3(1.2f, 1.3f, 1.3f);
    private Vector3 winnerFixPos = new Vector3(0, 20, 0);


    [System.Serializable]
    public class UIList
    {
        public string name;
        public GameObject mainPanel;
        public Image judgeImage;
        public Text ptText;
        [HideInInspector] public int pt;

        public GameObject skinPanel;
    }

    void Awake()
    {
        uiList[0].pt = ResultContainer.point1P;
        uiList[1].pt = ResultContainer.point2P;
    }

    void Start()
    {
        StartCoroutine(SetText());
    }

    //負けたプレイヤーの方が先にポイント表示してから勝者っぽく?

    private IEnumerator SetText()
    {
        // Ties fall into this branch, so on equal scores 2P counts up first. With the preset 40
        // and 30, 2P counts to 30 over 1 s, then 1P counts to 40 over 1.5 s.
        if (uiList[0].pt >= uiList[1].pt)
        {
            yield return StartCoroutine(AnimateScore(1, 1f)); // 2P
            yield return StartCoroutine(AnimateScore(0, 1.5f)); // 1P（後に表示したい）
        }

        else if (uiList[0].pt < uiList[1].pt)
        {
            yield return StartCoroutine(AnimateScore(0, 1f)); // 1P
            yield return StartCoroutine(AnimateScore(1, 1.5f)); // 2P（後に表示したい）
        }

        //ハテナの縮小開始
        StartCoroutine(ToSmallAnim());


        // The shrink is started but not awaited, so the judge images appear while the question
        // mark is still shrinking.
        if (uiList[0].pt > uiList[1].pt) //勝者の表示
        {
            SetWinner(0);
            SetLoser(1);
            AudioManager.Instance.PlaySE(AudioClipContainer.AudioType.judge);
        }
        else if (uiList[0].pt < uiList[1].pt)
        {
            SetLoser(0);
            SetWinner(1);
            AudioManager.Instance.PlaySE(AudioClipContainer.AudioType.judge);
        }
        else //引き分けかどうか
        {
            for (var i = 0; i < uiList.Count; i++)
            {
                SetWinner(i);
            }

            AudioManager.Instance.PlaySE(AudioClipContainer.AudioType.draw);
        }


        // GetMaterial returns null when the skin container has no entry for the type.
        uiList[0].skinPanel.GetComponent<Image>().material =
            skinContainer.GetMaterial(common.GameDate.Instance.SkinType1P); //スキンの設定
        uiList[1].skinPanel.GetComponent<Image>().material =
            skinContainer.GetMaterial(common.GameDate.Instance.SkinType2P);


        yield break;
    }

    /// <summary>
    /// Counts from 0 up to the slot's points over duration seconds. For example, it writes 20pt
    /// halfway through a 1 s run toward 40; the int cast truncates, so shown values round down.
    /// </summary>
    private IEnumerator AnimateScore(int targetIndex, float duration)
    {
        float time = 0f;
        int startScore = 0;
        int targetScore = uiList[targetIndex].pt;
        Text targetText = uiList[targetIndex].ptText;

        while (time < duration)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp01(time / duration);
            int currentScore = (int)Mathf.Lerp(startScore, targetScore, t);
            targetText.text = currentScore.ToString() + "pt";
            yield return null;
        }

        // This also covers a duration of zero or less, where the loop never runs.
        targetText.text = targetScore.ToString() + "pt"; // 最終値をしっかり表示
    }

    /// <summary>
    /// Replaces the judge sprite, enlarges and raises it, and makes it opaque white; on a draw both
    /// slots get this.
    /// </summary>
    public void SetWinner(int index) //第1引数は配列番号
    {
        uiList[index].judgeImage.sprite = winnerImage;
        uiList[index].judgeImage.rectTransform.localScale = winnerFixVec;
        uiList[index].judgeImage.rectTransform.localPosition = winnerFixPos;
        uiList[index].judgeImage.color = Color.white;
    }

    public void SetLoser(int index)
    {
        uiList[index].judgeImage.sprite = loseImage;
        uiList[index].judgeImage.color = Color.white;
    }

    /// <summary>
    /// Counts the given scores up again; Start counts up the ones Awake takes from ResultContainer.
    /// </summary>
    public void SetResult(int point1P, int point2P)
    {
        uiList[0].pt = point1P;
        uiList[1].pt = point2P;
        StartCoroutine(SetText());
    }

    /// <summary>
    /// Multiplies the scale by 0.95 each frame until x is 0.1 or less, about 45 frames from a scale
    /// of 1, so the speed follows the frame rate. It then hides the object.
    /// </summary>
    IEnumerator ToSmallAnim()
    {  
        var rectTransform = hatenaImage.GetComponent<RectTransform>(); 
        while (rectTransform.localScale.x > 0.1)
        {
            rectTransform.localScale *= 0.95f;
            yield return null;
        }
        
        hatenaImage.SetActive(false);
    }
}

/*
 * Persistent singleton that loads scenes by name, keeps a static staff-roll flag across scene
 * loads, and shows or hides a credit object. StaffRollManager sets the flag, and SetUpStaffRoll
 * reads and clears it once the Game scene is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    public static SceneChanger Instance;
    [SerializeField] private GameObject text;

    public static bool isSetStaffRoll;
    
    /// <summary>
    /// Maps each known scene name to a build index from 0 to 3. An unrecognized name leaves num at
    /// 0, so it loads the same index as TitleScene.
    /// </summary>
    public void SceneChnage(string SceneName)
    {
        int num = 0;
        if ("TitleScene" == SceneName)
        {
            num = 0;
        }
        else if ("SkinScene" == SceneName)
        {
            num = 1;
        }
        else if ("Game" == SceneName)
        {
            num = 2;
        }
        else if ("Result" == SceneName)
        {
            num = 3;
        }

        SceneManager.LoadScene(num);
    }


    /// <summary>
    /// Only the first instance survives. Later copies that arrive with reloaded scenes destroy
    /// themselves, so Instance keeps pointing at the object that holds the credit reference.
    /// </summary>
    void Awake()
    {
        // すでにインスタンスが存在したら自分を破棄する（多重防止）
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // 自分を唯一のインスタンスに
        Instance = this;

        // このオブジェクトをシーン遷移で破壊されないように
        DontDestroyOnLoad(gameObject);
    }

    public void OnStaffRoll()
    {
        isSetStaffRoll = true;
    }
    public void OffStaffRoll()
    {
        isSetStaffRoll = false;
    }
    public bool GetIsStaffRoll()
    {
        return isSetStaffRoll;
    }

    public void ShowCredit()
    {
        text.SetActive(true);
    }
    public void HideCredit()
    {
        text.SetActive(false);
    }

}

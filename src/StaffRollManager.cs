/*
 * Button handlers: one sets the staff-roll flag and shows the credit, the other only hides the
 * credit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StaffRollManager : MonoBehaviour
{
    public void OnClickButton()
    {
        SceneChanger.Instance.OnStaffRoll();
        SceneChanger.Instance.ShowCredit();
    }

    public void OnclickStart()
    {
        SceneChanger.Instance.HideCredit();
    }
    
}

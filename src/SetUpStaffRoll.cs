/*
 * Checks every frame for the Game scene with the staff-roll flag set. When both hold, it finds two
 * notebook objects by name, swaps their first material for staff-roll materials and clears the
 * flag, so the swap happens once each time the flag is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetUpStaffRoll : MonoBehaviour
{

    private GameObject notebookL;
    private GameObject notebookR;

    private Material [] materialL;
    private Material [] materialR;
    [SerializeField] private Material materialL_staff;
    [SerializeField] private Material materialR_staff;


    // Update is called once per frame
    void Update()
    {
        var sceneName = SceneManager.GetActiveScene().name;
        if(sceneName == "Game" && SceneChanger.Instance.GetIsStaffRoll() )
        {
            Debug.Log("スタッフロール！");

            notebookL = GameObject.Find("noteBookL");
            notebookR = GameObject.Find("noteBookR");

            // Renderer.materials returns a copy, so slot 0 is changed in the array and the array
            // is assigned back.
            materialL = notebookL.GetComponent<MeshRenderer>().materials;
            materialL[0] =materialL_staff;
            notebookL.GetComponent<MeshRenderer>().materials = materialL;
            
            materialR = notebookR.GetComponent<MeshRenderer>().materials;
            materialR[0] = materialR_staff;
            notebookR.GetComponent<MeshRenderer>().materials = materialR;

            SceneChanger.Instance.OffStaffRoll();


            
        }
    }
}

/*
 * Each frame unlocks the cursor and shows it only in the editor; F1 flips the alwaysShow flag.
 */
using UnityEngine;

namespace GameClient.Managers
{
    public class CursorManager : MonoBehaviour
    {
        bool alwaysShow;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.F1))
            {
                alwaysShow = !alwaysShow;
            }
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = Application.isEditor;
        }
    }
}

using UnityEngine;


public class MainStageBlock : MonoBehaviour
{


    [HideInInspector]
    public int stageIndex;   // Save this Block's StageIndex
    [HideInInspector]
    public bool CanPlay;     // Can Active this Block and FindPath
    [HideInInspector]
    public bool isClear;     // If true, this Block is've just Cleared index. 
    [HideInInspector]
    public bool GetChrStage; // If true, Crown will be removed.
    [HideInInspector]
    public Transform lockImage; // Number Mesh's child, It hides Numbermesh when MainBlock CansPlay
    [HideInInspector]
    public Transform CrownObj;
    private TextMesh textMesh;

    //.. Set Main Block's Number Mesh
    // Set TextMesh ...
    public void SetMyTextMesh()
    {
        textMesh = transform.FindChild("StageMesh").GetComponent<TextMesh>();
        // stageIndex is zero-based and the label is one-based: index 0 shows "1".
        textMesh.text = string.Format("{0}", stageIndex + 1);
    }

    /// <summary>
    /// The crown child is looked up once and then cached. It shows while CharacterArray[index] is
    /// false, and index must lie within that array.
    /// </summary>
    public void SetCrownObj(int index)
    {
        if (CrownObj == null)
        {
            CrownObj = transform.FindChild("CrownObj").GetComponent<Transform>();
        }
        CrownObj.gameObject.SetActive(!GameManager.CharacterArray[index]);
    }


    public void SetObjectClicked()
    {
        // Clicks are ignored while the player is moving.
        if (!MainSceneManager.isMoving)
        {
            MainSceneManager.Instance.SetPlayerPos(stageIndex);
        }
    }
}

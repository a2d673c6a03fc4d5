/*
 * Controls one character slot in the shop. OnEnable wires the slot's button to
 * SelectThisCharacter, finds the model named character_ plus index, reads ownership from
 * GameManager.CharacterArray and starts a per-frame loop. While IsOn is set, that loop compares
 * index with MainShopMaster.currentSavedChrIndex. It grows and spins the chosen slot and shrinks
 * the others.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopCharacter : MonoBehaviour
{
    public string name;
    public int index;
    Animator ani;

    public bool isSelected;
    public bool isBought;

    Transform myChrObj;
    Material savedMat;
    SkinnedMeshRenderer myRenderer;
    BoxCollider myCollider;
    Button myButton;


    public bool IsOn=false;

    void OnEnable()
    {
        myCollider = GetComponent<BoxCollider>();

        myButton = GetComponent<Button>();
        myButton.onClick.AddListener(()=>
        {
            SelectThisCharacter();
        });


        myChrObj = transform.FindChild("character_" + index);
        myRenderer = myChrObj.FindChild("Mesh").GetComponent<SkinnedMeshRenderer>();
        isBought = GameManager.CharacterArray[index];
        // Scale starts at zero so the slot grows in once IsOn is set.
        transform.localScale = Vector3.zero;
        savedMat = myRenderer.material;



        StartCoroutine(UpdateCoroutine());
    }
    void OnDisable()
    {
        // OnEnable adds a listener each time it runs, so removing them here keeps a click from
        // firing SelectThisCharacter more than once.
        myButton.onClick.RemoveAllListeners();
        IsOn = false;
    }
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (IsOn)
            {
                // Characters not yet bought are drawn with the shop's black material. The cached
                // original material is shown whenever isBought is true.
                myRenderer.material = isBought ? savedMat : MainShopMaster.Instance.blackMat;
                isSelected = MainShopMaster.Instance.currentSavedChrIndex == index ? true : false;
                if (isSelected)
                {
                    // A Lerp factor of Time.deltaTime * 11 closes about 18% of the remaining gap
                    // per frame at 60 fps (1/60 * 11), so the size eases in.
                    transform.localScale = Vector3.Lerp(transform.localScale, MainShopMaster.Instance.biggerCharacterSize, Time.deltaTime * 11);
                    myChrObj.Rotate(0, 90 * Time.deltaTime, 0);
                }
                else
                {
                    transform.localScale = Vector3.Lerp(transform.localScale, MainShopMaster.Instance.defaultCharacterSize, Time.deltaTime * 16);
                    myChrObj.transform.rotation = Quaternion.Slerp(myChrObj.gameObject.transform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 16);
                }

                // The selected slot's collider is disabled so only the other slots can be clicked.
                myCollider.enabled = isSelected ? false : true;
            }
            yield return null;
        }
    }

    public void SelectThisCharacter()
    {
        MainShopMaster.Instance.currentSavedChrIndex = index;
        SoundManager.Instance.UI_ShopSelectCharacter();
    }

}

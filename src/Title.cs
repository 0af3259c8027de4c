/*
 * Title screen: the start button plays a sound and loads the Rogue scene through
 * TransitionManager, and the credit panel, once shown, closes on a left mouse click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Alvimex.Common;
using Alvimex.Manager;

public class Title : SceneRoot{
    [SerializeField] private GameObject credit;
    public void StartGame(){
        SoundManager.Inst.PlaySE("SlashYoko");
        TransitionManager.Inst.LoadLevel("Rogue", 0.5f, 0.0f);
    }

    public void ShowCredit(){
        SoundManager.Inst.PlaySE("Slash");
        credit.SetActive(true);
    }

    void Update(){
        if(credit.activeSelf && Input.GetMouseButtonDown(0)){
            credit.SetActive(false);
        }
    }
}

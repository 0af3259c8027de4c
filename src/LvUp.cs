/*
 * Shows a "LEVEL UP!!" banner on a UI Text: Start makes the text transparent, and the Show
 * coroutine types the message one character per 0.02 seconds, pauses 0.1 seconds, then fades it
 * out over one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LvUp : MonoBehaviour{
    [SerializeField] private Text text;
    private Color color;
    private string message = "LEVEL UP!!";

    // Start is called before the first frame update
    void Start(){
        text = GetComponent<Text>();
        color = text.color;
        color.a = 0;
        text.color = color;
    }

    public IEnumerator Show(){
        text.text = string.Empty;
        color.a = 1;
        text.color = color;
        for(int i = 0; i < message.Length; i++){
            text.text += message[i];
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(0.1f);
        float time = 0;
        const float INTERVAL = 1;
        while( time < INTERVAL){
            time += Time.deltaTime;
            // Mathf.Lerp clamps its fraction, so a last frame where time overshoots INTERVAL still
            // ends at alpha 0.
            color.a = Mathf.Lerp(1, 0, time / INTERVAL);
            text.color = color;
            yield return null;
        }
    }
}

/*
 * Changes the stage background: Init gives the manager to every background. When at least two
 * backgrounds remain, ChangeStage stops the music and plays the wind effect while the first fades
 * out over 2 seconds. It then activates the second, plays the BGM named after it and fades it in.
 * Finally it removes and destroys the old background, so the next call starts from the new front.
 */
using System.Collections;
using System.Collections.Generic;
using Alvimex.Manager;
using UnityEngine;

namespace Alvimex.Rogue
{
  public class StageChanger : MonoBehaviour
  {
    [SerializeField] private List<Background> backgrounds;
    [SerializeField] private ParticleSystem wind;
    private RogueManager rogueManager;

    private void Awake()
    {
      wind.Stop();
    }

    public void Init(RogueManager rogueManager)
    {
      this.rogueManager = rogueManager;
      foreach (var background in backgrounds)
      {
        background.rogueManager = rogueManager;
      }
    }


    public IEnumerator ChangeStage()
    {
      if (backgrounds.Count <= 1)
      {
        yield break;
      }

      SoundManager.Inst.StopBGM();
      wind.Play();

      yield return StartCoroutine(FadeStage(backgrounds[0].gameObject, true));
      backgrounds[1].gameObject.SetActive(true);
      backgrounds[0].gameObject.SetActive(false);
      wind.Stop();
      SoundManager.Inst.PlayBGM(backgrounds[1].name);
      yield return StartCoroutine(FadeStage(backgrounds[1].gameObject, false));

      var old = backgrounds.PopFirst();
      Destroy(old.gameObject);
    }

    private IEnumerator FadeStage(GameObject stage, bool  isFadeOut)
    {
      var time = 0f;
      var interval = 2f;
      var srs = stage.GetComponentsInChildren<SpriteRenderer>();
      var rs = stage.GetComponentsInChildren<Renderer>();
      var to = 1f;
      var from = 0f;
      

      if (isFadeOut)
      {
        to = 0f;
        from = 1f;

      }

      var nowColor = new Color( 1f, 1f, 1f, from );

      // Alpha follows time divided by 2 seconds; for example, fading out at 0.5 s gives 0.75. The
      // loop ends without applying the end value, so the last alpha set is only close to it.
      while (time < interval)
      {
        nowColor.a = Mathf.Lerp(from, to, time / interval);
        foreach (var sr in srs)
        {
          sr.color = nowColor;
        }
        foreach (var r in rs)
        {
          r.material.color = nowColor;
        }

        time += Time.deltaTime;
        // オーバーヒート防止
        yield return 0;
      }
    }
  }
}

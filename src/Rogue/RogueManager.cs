/*
 * Runs a side-scrolling run: it spawns the player, advances a distance counter on each unpaused
 * frame while moving, and draws the remaining distance every frame. Every 100 metres it creates a
 * batch of inactive items and enemies, each tagged with the metre at which it appears. These are
 * kept in a list sorted by metre, and Update releases them from the front. Every 1000 metres the
 * stage changer swaps backgrounds, and reaching the goal starts the clear sequence. The manager
 * starts paused, and Pause toggles that state.
 */
using System.Collections;
using System.Collections.Generic;
using Alvimex.Data;
using Alvimex.Manager;
using Alvimex.ScriptableObjects;
using Alvimex.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alvimex.Rogue
{
  public class RogueManager : MonoBehaviour
  {
    [SerializeField] private Player playerPrefab;
    [SerializeField] private Enemy enemyPrefab;
    [SerializeField] private ItemObj itemPrefab;
    [SerializeField] private StageChanger stageChanger;
    [SerializeField] private ItemsWindow itemsWindow;
    [SerializeField] private TopInfo topInfo;
    [SerializeField] private LeftInfo leftInfo;

    public Player player { get; private set; }
    public float moveSpeed { get; private set; }
    public bool moving { get; private set; }
    public bool isPaused { get; set; }



    private readonly int RANDOM_EXIST_ITEM;
    private readonly int RANDOM_EXIST_ENEMY;

    private readonly int MIN_EXIST_ITEM = 3;
    private readonly int MIN_EXIST_ENEMY = 5;

    private float meter = 0.0f;
    private StageListAsset stageListAsset;

    private List<RogueObjTiming> timings = new List<RogueObjTiming>();

    private float goal = 3000f;

    private void Awake()
    {
      var orgAsset = Resources.Load( "Assets/" + Consts.ASSET_STAGE, typeof(StageListAsset) ) as StageListAsset;
      stageListAsset = Instantiate( orgAsset );
      isPaused = true;
    }

    private float nextCalcMeter = 100.0f;
    private float nextChangeStage = 1000.0f;
    private void Start()
    {
      moveSpeed = Consts.MOVE_SPEED;
      stageChanger.Init(this);
      player = Instantiate(playerPrefab);
      player.transform.SetParent(transform);
      player.position = Consts.PLAYER_POS;
      player.rogueManager = this;
      player.itemsWindow = itemsWindow;

      topInfo.player = player;
      leftInfo.player = player;

      Set100MetreObjs();

      moving = true;
    }

    private void Update()
    {
      topInfo.Draw( goal - meter );
      if (isPaused)
      {
        return;
      }

      // Goal sets isPaused before its first yield, so on the next frame the pause check above
      // returns early, and this coroutine starts only once.
      if (goal - meter <= 0)
      {
        StartCoroutine(Goal());
        return;
      }

      var diffMeter = moveSpeed * Time.deltaTime;

      if (moving)
      {
        meter += diffMeter;

        // At most one object is released per frame, even when several timings have passed; the
        // rest appear on later frames.
        if (timings.Count > 0 && timings[0].meter < meter)
        {
          var timing = timings.PopFirst();
          timing.obj.gameObject.SetActive(true);
        }

        // Thresholds move up by a fixed step, so at meter 100.3 the new batch gets timings from
        // 100 to 199, and the next refill waits until the distance passes 200.
        if (nextCalcMeter < meter)
        {
          Set100MetreObjs();
          nextCalcMeter += 100;
        }
        if (nextChangeStage < meter)
        {
          StartCoroutine(stageChanger.ChangeStage());
          nextChangeStage += 1000;
        }
      }
    }

    /// <summary>
    /// Queues at least 3 items and 5 enemies, each created inactive at Consts.ROWS; enemy ids are
    /// drawn for the current distance. Sorting by metre puts the soonest object at index 0, where
    /// Update looks for it.
    /// </summary>
    private void Set100MetreObjs()
    {
      var createItemCount = MIN_EXIST_ITEM + Random.Range(0, RANDOM_EXIST_ITEM + 1);
      for (int i = 0; i < createItemCount; i++)
      {
        var item = Instantiate(itemPrefab);
        item.SetItem(ItemManager.Inst.RandomGet());
        item.transform.SetParent(transform);
        item.position = Consts.ROWS;
        item.rogueManager = this;
        item.gameObject.SetActive(false);
        timings.Add(new RogueObjTiming(GetTimingMeter("item"), item, "item"));
      }
      var createEnemyCount = MIN_EXIST_ENEMY + Random.Range(0, RANDOM_EXIST_ENEMY + 1);
      for (int i = 0; i < createEnemyCount; i++)
      {
        var enemy = Instantiate(enemyPrefab);
        var id = stageListAsset.GetRandomId((int)meter);
        enemy.Init(EnemyManager.Inst.GetById(id));
        enemy.transform.SetParent(transform);
        enemy.position = Consts.ROWS;
        enemy.rogueManager = this;
        enemy.gameObject.SetActive(false);
        timings.Add(new RogueObjTiming(GetTimingMeter("enemy"), enemy, "enemy"));
      }
      timings.Sort((RogueObjTiming a, RogueObjTiming b) =>
      {
        return a.meter - b.meter;
      });
    }

    /// <summary>
    /// Picks a metre within the next 100 that is at least 5 away from every queued object of the
    /// same type; for example, with an item at 120, the values 116 to 124 are rejected for items.
    /// Other types are ignored. If all 100 random tries collide, it returns 50.
    /// </summary>
    private int GetTimingMeter(string type)
    {
      for (int makeRetry = 0; makeRetry < 100; makeRetry++)
      {
        var result = (int)meter + Random.Range(0, 100);
        var isOk = true;
        foreach (var timing in timings)
        {
          if (timing.type != type)
          {
            continue;
          }
          if (timing.meter - 5 < result && result < timing.meter + 5)
          {
            isOk = false;
            break;
          }
        }
        if (isOk)
        {
          return result;
        }
      }
      return 50;
    }

    public void StopRun()
    {
      moving = false;
      moveSpeed = 0.0f;
    }

    public void StartRun()
    {
      moving = true;
      moveSpeed = Consts.MOVE_SPEED;
    }

    /// <summary>
    /// Pauses and blocks input, destroys everything tagged Enemy or Item, stops the music, waits 4
    /// seconds, freezes the player's frame animation, plays the clear sound, then loads Title 5
    /// seconds later.
    /// </summary>
    private IEnumerator Goal()
    {
      isPaused = true;
      GameManager.Inst.DisableInput();

      var enemies = GameObject.FindGameObjectsWithTag( "Enemy" );
      foreach (var enemy in enemies)
      {
        Destroy( enemy );
      }
      var items = GameObject.FindGameObjectsWithTag("Item");
      foreach (var item in items)
      {
        Destroy( item );
      }


      // 演出
      SoundManager.Inst.StopBGM();
      yield return new WaitForSeconds(4.0f);
      player.GetComponentInChildren<FrameAnimation>().IsStop = true;
      SoundManager.Inst.PlaySE("Clear");
      yield return new WaitForSeconds(5.0f);
      TransitionManager.Inst.LoadLevel("Title", .5f, 0);
    }

    /// <summary>
    /// Stops the run and the music; choice 0 (Yes) reloads the Rogue scene, and any other choice
    /// loads Title.
    /// </summary>
    public void GameOver()
    {
      StopRun();
      SoundManager.Inst.StopBGM();
      Dialog.Create( "Game Over", "　　　　　Continue?", new[] { "Yes", "No" }, (n) =>
      {
        if (n == 0)
        {
          TransitionManager.Inst.LoadLevel("Rogue", 0.5f, 0);
        }
        else
        {
          TransitionManager.Inst.LoadLevel("Title", 0.5f, 0);
        }
      });
    }

    /// <summary>
    /// Shows a discarded item flying off: a copy at the player's position is made dynamic, pushed
    /// back and spun, with its collider off and its sprite half transparent, and it is destroyed
    /// after 2 seconds.
    /// </summary>
    public void DiscardItemAction(ItemData item)
    {
      var createObj = Instantiate(itemPrefab);
      createObj.transform.FindChild("GetIcon").gameObject.SetActive(false);
      createObj.SetItem(item);
      createObj.transform.SetParent(transform);
      createObj.position = player.position;

      var rigid2d = createObj.GetComponent<Rigidbody2D>();
      rigid2d.isKinematic = false;

      rigid2d.centerOfMass = new Vector2(0.5f, 0.5f);

      rigid2d.AddForce(new Vector2(-200, 100));
      rigid2d.AddTorque(-600f);

      createObj.GetComponent<Collider2D>().enabled = false;
      createObj.GetComponentInChildren<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
      Destroy(createObj.gameObject, 2f);
    }

    public void EnemyDead()
    {
      player.EnemyKilled();
    }

    public void Pause()
    {
      isPaused = !isPaused;
    }
  }

  internal class RogueObjTiming
  {
    public int meter;
    public RogueObj obj;
    public string type;

    public RogueObjTiming(int meter, RogueObj obj, string type)
    {
      this.meter = meter;
      this.obj = obj;
      this.type = type;
    }

    public override string ToString()
    {
      return $"{meter}m {obj.name}";
    }
  }
}

/*
 * Shows a fixed number of HUD log lines, reusing the children of a "Content" object instead of
 * creating new ones. Add, AddPlayerConnect and AddMultikill claim a slot through GetFreeObject, or
 * queue the request when none is returned. Update expires lines after a fixed time, replays queued
 * requests into free slots and lays out the visible lines. currentLines keeps the lines in the
 * order they were added, and that order decides both which line is evicted first and which
 * position each line takes. Awake must run before any Add call, because it sizes the pool and
 * clears the static lists.
 */
using System.Collections.Generic;
using Common;
using GameClient.Player;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
  public class DeathLog : MonoBehaviour
  {
    /// <summary>
    /// Seconds of unscaled time a line stays visible before Update frees its slot.
    /// </summary>
    private const float DestroyTime = 4;

    private const float fadeSpeed = 100.0f;

    /// <summary>
    /// Set in Awake to the child count of "Content". It bounds every pool loop and is the eviction
    /// threshold.
    /// </summary>
    private static int maxLogCount = 0;

    /// <summary>
    /// Requests that found no slot. Update replays them in arrival order.
    /// </summary>
    static Queue<DeathLogQueuedEntry> queue = new Queue<DeathLogQueuedEntry>();

    /// <summary>
    /// Occupied slots in the order they were claimed. Index 0 is the oldest line, drawn at
    /// positions[0].
    /// </summary>
    static List<DeathLogLineInfo> currentLines = new List<DeathLogLineInfo>();

    private struct DeathLogLineInfo
    {
      public int poolIndex;
    }

    private struct DeathLogPoolObject
    {
      public bool occupied;
      public GameObject obj;
      public RectTransform transform;
      public float time;
      public ulong id;
    }

    /// <summary>
    /// The id field also selects the replay path. ulong.MaxValue means a multikill, 0 means a
    /// player connect, and any other value is a death entry id.
    /// </summary>
    private struct DeathLogQueuedEntry
    {
      public ulong id;
      public string player;
      public int kills;
      public bool isLocalPlayer;
      public bool isEnemy;
    };

    static private DeathLog instance;
    static private DeathLogPoolObject[] pool;
    /// <summary>
    /// Local positions the children had at Awake. Slot order in currentLines maps onto these
    /// positions.
    /// </summary>
    static private Vector3[] positions;
    /// <summary>
    /// Parking spot for unused slots, 500 units above the first child's original position.
    /// </summary>
    static private Vector3 outPosition;

    /// <summary>
    /// When the log is full it evicts the oldest line first, so a slot is normally freed. It then
    /// claims the lowest-index free slot, stamps it with the id and the current unscaled time, and
    /// appends it to currentLines. For example, with 5 slots all in use, the line at
    /// currentLines[0] is parked and its slot is reused for the new line.
    /// </summary>
    static private GameObject GetFreeObject(ulong id = 0)
    {

      if (currentLines.Count >= maxLogCount)
      {
        ForceReleaseObject();
      }
      int i = 0;
      for (i = 0; i < maxLogCount; i++)
      {
        if (!pool[i].occupied)
        {
          pool[i].occupied = true;
          pool[i].id = id;
          pool[i].time = Time.unscaledTime;
          currentLines.Add(new DeathLogLineInfo()
          {
              poolIndex = i
          });
          return pool[i].obj;
        }
      }

      return null;
    }

    /// <summary>
    /// Frees the first slot whose stored id matches, parks it, and drops its entry from
    /// currentLines.
    /// </summary>
    static void ReleaseObject(ulong id)
    {
      for (int index = 0; index < maxLogCount; index++)
      {
        if (pool[index].id == id)
        {
          pool[index].occupied = false;
          pool[index].transform.localPosition = outPosition;
          currentLines.RemoveAll(l => l.poolIndex == index);
          return;
        }
      }
    }

    /// <summary>
    /// Evicts the oldest visible line, which is currentLines[0].
    /// </summary>
    static void ForceReleaseObject()
    {
      pool[currentLines[0].poolIndex].occupied = false;
      pool[currentLines[0].poolIndex].transform.localPosition = outPosition;
      currentLines.RemoveAt(0);
    }

    /// <summary>
    /// Fills a slot with a death entry for the given id, or queues the id when no slot is returned.
    /// </summary>
    static public void Add(ulong id)
    {
      GameObject obj = GetFreeObject(id);
      if (obj == null)
      {
        queue.Enqueue(new DeathLogQueuedEntry()
        {
          id = id
        });
      }
      else
      {
        var c = obj.GetComponent<DeathLogEntry>();
        c.Reset();
        // If Init rejects the id, the slot claimed just above is handed back by id.
        if (!c.Init(id))
        {
          ReleaseObject(id);
        }
      }
    }

    /// <summary>
    /// Slots for connect messages store id 0, and the queued form also uses id 0, which is how
    /// Update tells these requests apart.
    /// </summary>
    static public void AddPlayerConnect(string playerName)
    {
      GameObject obj = GetFreeObject(0);
      if (obj == null)
      {
        queue.Enqueue(new DeathLogQueuedEntry()
        {
          id = 0,
          player = playerName
        });
      }
      else
      {
        var c = obj.GetComponent<DeathLogEntry>();
        c.Reset();
        c.InitByPlayerConnect(playerName);
      }
    }

    /// <summary>
    /// Queued multikills are marked with id ulong.MaxValue so that Update routes them back here.
    /// </summary>
    static public void AddMultikill(string playerName, int kills, bool isLocalPlayer, bool isEnemy)
    {
      GameObject obj = GetFreeObject(0);
      if (obj == null)
      {
        queue.Enqueue(new DeathLogQueuedEntry()
        {
          id = ulong.MaxValue,
          player = playerName,
          kills = kills,
          isLocalPlayer = isLocalPlayer,
          isEnemy = isEnemy
        });
      }
      else
      {
        var c = obj.GetComponent<DeathLogEntry>();
        c.Reset();
        c.InitByAchievement(playerName, kills, isLocalPlayer, isEnemy);
      }
    }

    /// <summary>
    /// Caches every child of "Content" as a pool slot, records its starting position as a layout
    /// position, and moves the child to outPosition until it is used.
    /// </summary>
    void Awake()
    {
      GameObject container = transform.FindChild("Content").gameObject;
      maxLogCount = container.transform.childCount;
      pool = new DeathLogPoolObject[maxLogCount];
      positions = new Vector3[maxLogCount];
      for (int i = 0; i < maxLogCount; i++)
      {
        GameObject child = container.transform.GetChild(i).gameObject;
        pool[i].obj = child;
        pool[i].occupied = false;
        pool[i].transform = child.GetComponent<RectTransform>();
        positions[i] = pool[i].transform.localPosition;
        // outPosition is derived from the first child, so it must be set before any child is
        // moved.
        if (i == 0)
        {
          outPosition = positions[0]; 
          outPosition.y += 500;
        }
        pool[i].transform.localPosition = outPosition;
      }
      instance = this;
      currentLines.Clear();
      queue.Clear();
    }

    /// <summary>
    /// Runs in three steps each frame: free lines older than DestroyTime, drain the queue into free
    /// slots, then place lines by their order in currentLines.
    /// </summary>
    void Update()
    {
      for (int i = 0; i < maxLogCount; i++)
      {
        if (pool[i].occupied && (Time.unscaledTime - pool[i].time >= DestroyTime))
        {
          pool[i].occupied = false;
          pool[i].transform.localPosition = outPosition;
          currentLines.RemoveAll((l) => l.poolIndex == i);
        }
      }
      if(queue.Count > 0)
      {
        // Each free slot found lets one queued request be replayed. The Add methods then claim
        // their own slot through GetFreeObject.
        for (int j = 0; j < maxLogCount; j++)
        {
          if (!pool[j].occupied)
          {
            DeathLogQueuedEntry entry = queue.Dequeue();
            if (entry.id == ulong.MaxValue)
            {
              AddMultikill(entry.player, entry.kills, entry.isLocalPlayer, entry.isEnemy);
            }
            else if (entry.id != 0)
            {
              Add(entry.id);
            }
            else
            {
              AddPlayerConnect(entry.player);
            }
            if (queue.Count == 0)
            {
              break;
            }
          }
        }
      }
      // Visible lines close up after an expiry or eviction, because each line takes the position
      // matching its index in currentLines.
      for (int index = 0; index < currentLines.Count; index++)
      {
        pool[currentLines[index].poolIndex].transform.localPosition = positions[index];
      }
    }
  }
}

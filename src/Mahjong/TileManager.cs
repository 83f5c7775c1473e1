/*
 * Builds the draw order of the tiles from the walls and hands tiles out from both ends of that
 * order. InitTiles walks the walls backwards from a break point into _tiles. Draws from the front
 * advance _headIndex, draws from the back retreat _endIndex, and every handed-out index goes into
 * _pickedIndices so that head and end moves step over taken positions. Draws marked as shown take
 * face codes, in order, from a queue filled by QueueTileCodes. The class also keeps the discards
 * in order for recent-discard lookups.
 */
using System;
using Components;
using Components.Attributes;
using Components.Avatar;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Utils = Mahjong.Utils;

namespace Mahjong
{
  public class TileManager : MonoBehaviour
  {
    static TileManager _instance;
    public Tile TilePrefab;
    public TextureQuality textureQuality = TextureQuality.High;
    public TextureSetting[] textureSettings;

    [AllowNone]
    public Walls Walls;

    [AllowNone]
    public Hands Hands;

    [AllowNone]
    public DiscardArea Discards;

    public int TotalTileCount = 108;
    public float moveToHandDuration = 0.2f;
    public float arrangeHandDuration = 0.3f;


    [Serializable]
    public class TextureSetting
    {
      public TextureQuality quality;
      public Texture texture;
      public int tileTexRowCount;
      public int tileTexColCount;
      public float tileTexMarginX;
      public float tileTexMarginTop;
      public float tileTexMarginBottom;
    }

    public enum TextureQuality
    {
      High,
      Low
    }

    public static TileManager Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = FindObjectOfType<TileManager>();
        }
        return _instance;
      }
    }

    /// <summary>
    /// First setting whose quality matches textureQuality, or null if none matches.
    /// </summary>
    public TextureSetting ActiveTextureSetting
    {
      get
      {
        return textureSettings.FirstOrDefault(s => s.quality == textureQuality);
      }
    }

    public Vector3 TileSize
    {
      get
      {
        return TilePrefab.TileSize;
      }
    }

    /// <summary>
    /// Forces High at startup, overriding whatever was set in the inspector.
    /// </summary>
    void Awake()
    {
      textureQuality = TextureQuality.High;
    }

    void OnDestroy()
    {
      _instance = null;
    }


    /// <summary>
    /// Discards in the order they were added; the lookups read from the end.
    /// </summary>
    List<Tile> _discardedTiles = new List<Tile>();

    /// <summary>
    /// Draw order built by InitTiles. Two consecutive indices form one stack, as Draw2Stacks takes
    /// four indices for two stacks.
    /// </summary>
    private List<Tile> _tiles = new List<Tile>();

    /// <summary>
    /// Every index handed out by PickTiles or PickSingleTile; head and end moves step over these.
    /// </summary>
    [SerializeField]
    List<int> _pickedIndices = new List<int>();

    /// <summary>
    /// Next index drawn from the front.
    /// </summary>
    [SerializeField]
    int _headIndex;
    // As a on-hold/suspend draw
    [SerializeField]
    int _endIndex;

    public Tile LastDiscardedTile
    {
      get
      {
        return _discardedTiles.LastOrDefault();
      }
    }

    /// <summary>
    /// Leaves _pickedIndices, _endIndex and the code queue as they are; InitTiles resets the first
    /// two.
    /// </summary>
    public void Clear()
    {
      if (this.Walls != null)
        this.Walls.Clear();
      if (this.Hands != null)
        this.Hands.Clear();
      if (Discards != null)
        Discards.Clear();
      _tiles.Clear();
      _headIndex = 0;
      _discardedTiles.Clear();
      if (AvatarBuiltInAnim.Current != null)
        AvatarBuiltInAnim.Current.Clear();
    }

    /// <summary>
    /// The start index is the last tile before the skipped stacks, at two tiles per stack: 13
    /// stacks with 3 skipped gives 10 * 2 - 1 = 19. A negative start moves to the wind from
    /// Utils.NextWind(startWind, true) and counts back from that wall's end. The stop position is
    /// the tile just after the start, wrapping to the other neighbouring wind when it passes the
    /// wall's end.
    /// </summary>
    public void InitTiles(WindDirection startWind, int skippedStackCount)
    {
      var wall = this.Walls[startWind];
      var pick4StacksStart = (wall.StackCount - skippedStackCount) * 2 - 1;
      if (pick4StacksStart < 0)
      {
        startWind = Utils.NextWind(startWind, true);
        wall = this.Walls[startWind];
        pick4StacksStart = wall.TileCount + pick4StacksStart;
      }
      var pick4StacksEndWind = startWind;
      var pick4StacksEnd = pick4StacksStart + 1;
      if (pick4StacksEnd >= wall.TileCount)
      {
        pick4StacksEndWind = Utils.NextWind(pick4StacksEndWind, false);
        pick4StacksEnd = wall.TileCount - pick4StacksEnd;
      }

      _tiles.Clear();
      _headIndex = 0;
      _pickedIndices.Clear();
      var wind = startWind;
      var idx = pick4StacksStart;
      var wl = wall;
      // Walks indices downward, crossing to the next wind's last tile when an index drops below
      // zero, and adds every non-null tile until it reaches the stop position. From start 19 it
      // takes 19 down to 0 and goes around the other walls before reaching 20 on the first wall.
      for (; ; )
      {
        if (idx < 0)
        {
          wind = Utils.NextWind(wind, true);
          wl = this.Walls[wind];
          idx = wl.TileCount + idx;
        }
        var tile = wl.GetTile(idx);
        if (tile != null)
          _tiles.Add(tile);
        if (wind == pick4StacksEndWind && idx == pick4StacksEnd)
          break;
        --idx;
      }
      _endIndex = _tiles.Count - 1;
    }

    /// <summary>
    /// Indices are recorded at once, but Skip and Take are lazy, so the tiles are read from _tiles
    /// only when the result is enumerated, and fewer come back near the end of the list.
    /// </summary>
    IEnumerable<Tile> PickTiles(int startIndex, int tileCount)
    {
      var tiles = _tiles.Skip(startIndex).Take(tileCount);
      for (int i = startIndex; i < startIndex + tileCount; ++i)
      {
        _pickedIndices.Add(i);
      }
      return tiles;
    }

    /// <summary>
    /// Throws on an index outside _tiles; DrawSingleFromBack checks the range before calling it.
    /// </summary>
    Tile PickSingleTile(int index)
    {
      _pickedIndices.Add(index);
      return _tiles[index];
    }

    /// <summary>
    /// Never moves the head backwards. From head 4 with plus 4, where 8 and 9 were already taken
    /// from the back, the head lands on 10.
    /// </summary>
    public void MoveHeadIndex(int plus)
    {
      var nextStart = _headIndex + plus;
      while (_pickedIndices.Contains(nextStart))
      {
        ++nextStart;
      }
      _headIndex = Mathf.Max(_headIndex, nextStart);
    }

    /// <summary>
    /// Mirror of MoveHeadIndex and never moves forwards. From end 101 with minus 2, if 99 is taken
    /// the end becomes 98.
    /// </summary>
    public void MoveEndIndex(int minus)
    {
      var nextEnd = _endIndex - minus;
      while (_pickedIndices.Contains(nextEnd))
      {
        --nextEnd;
      }
      _endIndex = Mathf.Min(_endIndex, nextEnd);
    }

    public IEnumerable<Tile> Draw2Stacks(bool isShown)
    {
      var drawCount = 4;
      var tiles = PickTiles(_headIndex, drawCount);
      if (isShown)
      {
        SetTileCodeByQueue(tiles);
      }
      MoveHeadIndex(drawCount);
      return tiles;
    }

    /// <summary>
    /// With head 0 it takes indices 0 and 4 but moves the head only to 1; index 4 stays recorded as
    /// picked.
    /// </summary>
    public Tile[] DrawDealerSkippingTiles(bool isShown)
    {
      Tile[] tiles = new Tile[2];
      tiles[0] = PickSingleTile(_headIndex);
      tiles[1] = PickSingleTile(_headIndex + 4); // 3rd stack
      if (isShown)
      {
        SetTileCodeByQueue(tiles);
      }
      MoveHeadIndex(1);
      return tiles;
    }

    public Tile DrawSingle(bool isShown)
    {
      var tile = PickSingleTile(_headIndex);
      if (isShown)
      {
        SetTileCodeByQueue(tile);
      }
      MoveHeadIndex(1);
      return tile;
    }

    /// <summary>
    /// The even index of the end's pair is the bottom tile of that stack. With end 107 and 106 not
    /// yet taken, 106 is drawn and the end stays at 107; a second call then finds 106 taken, draws
    /// 107 and moves the end back two. An index outside _tiles returns null without recording
    /// anything.
    /// </summary>
    public Tile DrawSingleFromBack(bool isShown)
    {
      var isTrustedPicked = _pickedIndices.Contains(_endIndex - _endIndex % 2);
      var isSuspended = _endIndex % 2 != 0 && !isTrustedPicked;
      var tileIndex = isSuspended ? _endIndex - 1 : _endIndex;
      if (tileIndex < 0 || tileIndex >= _tiles.Count)
      {
        return null;
      }
      var tile = PickSingleTile(tileIndex);
      if (isShown)
      {
        SetTileCodeByQueue(tile);
      }
      if (!isSuspended)
      {
        MoveEndIndex(2);
      }
      return tile;
    }

    public List<Tile> GetTiles() { return _tiles; }

    public int HeadIndex { get { return _headIndex; } }
    public int EndIndex { get { return _endIndex; } }
    /// <summary>
    /// The end index minus one when the even index of the end's pair is already taken: with end 107
    /// and 106 taken this gives 106.
    /// </summary>
    public int TrustedEndIndex
    {
      get
      {
        return _pickedIndices.Contains(_endIndex - _endIndex % 2) ? _endIndex - 1 : _endIndex;
      }
    }

    /// <param name="stacksFromBack"> One from downtile </param>
    public IEnumerable<Tile> DrawStackFromEnd(int stacksFromBack, bool isShown)
    {
      // Counts back from the end over untaken indices, noting the last taken index passed. With
      // end 107 and 2 stacks, tilesToPick is 4, the walk stops at 104, and indices 104 and 105 are
      // picked. An odd stop takes the pair above it, or the pair below when that pair starts at
      // the noted taken index, then steps up by two past taken indices.
      var tilesToPick = 2 * stacksFromBack + _endIndex % 2 - 1;
      var pickEnd = _endIndex;
      var pickCount = 1;
      var preIndex = -1;
      while (pickCount < tilesToPick && pickEnd > _headIndex)
      {
        var isAvail = _pickedIndices.Contains(pickEnd);
        --pickEnd;
        if (!isAvail)
        {
          ++pickCount;
        }
        else
        {
          preIndex = pickEnd + 1;
        }
      }
      int pickStart;
      // Reaching the head means the back has met the front; only on the even branch does the head
      // move past the two tiles taken.
      var isDepleted = pickEnd == _headIndex;
      var isMovingHeadIndex = false;
      if (pickEnd % 2 == 1)
      {
        pickStart = pickEnd + 1;
        if (!isDepleted && pickStart == preIndex)
        {
          pickStart = pickEnd - 1;
        }
        while (_pickedIndices.Contains(pickStart))
        {
          pickStart += 2;
        }
      }
      else
      {
        pickStart = pickEnd;
        isMovingHeadIndex = isDepleted;
      }
      var tiles = PickTiles(pickStart, 2);
      if (isMovingHeadIndex)
      {
        MoveHeadIndex(2);
      }
      if (isShown)
      {
        SetTileCodeByQueue(tiles);
      }
      return tiles;
    }

    /// <summary>
    /// Face codes waiting for shown draws, applied first in, first out.
    /// </summary>
    Queue<int> _tileCodesQ = new Queue<int>();

    public void QueueTileCodes(params int[] tileCodes)
    {
      foreach (var code in tileCodes)
      {
        _tileCodesQ.Enqueue(code);
      }
    }

    bool SetTileCodeByQueue(Tile tile)
    {
      if (_tileCodesQ.Count <= 0)
      {
        return false;
      }
      tile.Code = _tileCodesQ.Dequeue();
      return true;
    }

    /// <summary>
    /// Stops at the first tile the empty queue cannot serve, so later tiles keep their current
    /// codes; it also enumerates the lazy PickTiles result.
    /// </summary>
    void SetTileCodeByQueue(IEnumerable<Tile> tiles)
    {
      foreach (var t in tiles)
      {
        if (!SetTileCodeByQueue(t))
        {
          break;
        }
      }
    }

    public void AddDiscardedTile(Tile tile)
    {
      _discardedTiles.Add(tile);
    }

    /// <summary>
    /// Discards.RemoveTile is called only when the tile was in the list.
    /// </summary>
    public void RemoveDiscardedTile(Tile tile)
    {
      if (_discardedTiles.Remove(tile))
        Discards.RemoveTile(tile);
    }

    /// <summary>
    /// An indexFromLast of 0 is the newest discard: with 5 discards, 1 gives index 3. Values
    /// outside the list return null.
    /// </summary>
    public Tile GetRecentDiscardedTile(int indexFromLast = 0)
    {
      var index = _discardedTiles.Count - 1 - indexFromLast;
      if (index < 0 || index >= _discardedTiles.Count)
      {
        return null;
      }
      return _discardedTiles[index];
    }

    /// <summary>
    /// Newest discard with the winning code that is not in excludedTiles; excludedTiles must not be
    /// null.
    /// </summary>
    public Tile GetRecentDiscardedTile(int winTileCode, IEnumerable<Tile> excludedTiles)
    {
      return _discardedTiles.LastOrDefault(t => t.Code == winTileCode && !excludedTiles.Contains(t));
    }

    /// <summary>
    /// Returns -1 for a tile that is not in the draw order.
    /// </summary>
    public int GetIndexInTileMgr(Tile tile)
    {
      return _tiles.IndexOf(tile);
    }

    /// <summary>
    /// Passing false to SetParent keeps the prefab's local position, rotation and scale under the
    /// parent.
    /// </summary>
    public Tile InstantiateDebugTile(Transform parent)
    {
      var tile = GameObject.Instantiate<Tile>(TilePrefab);
      tile.transform.SetParent(parent, false);
      return tile;
    }
  }
}

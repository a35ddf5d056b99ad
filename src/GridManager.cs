/*
 * Runs a 5x5 merge board indexed [column, row], with row 0 at the bottom. Update polls the mouse
 * every frame. A press starts a chain at a tile, and dragging adds orthogonally adjacent tiles of
 * equal value or trims the chain back when it re-enters one of its own tiles. On release, LinkLine
 * merges the chain into its last tile, adds that tile's new value to the score, refills the board
 * through DropNewCells and then checks for game over. linkList, pointer, ishold and ismerging
 * carry the chain state between frames.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridManager : MonoBehaviour 
{

    /// <summary>
    /// showResult is a preview tile that shows the value the current chain would produce.
    /// </summary>
    public Cell showResult;
    public GameObject CellPrefab;
    public string[] strTexts;
    public Text rewardText;
    

    Cell[,] gridCells;
    bool ishold;
    // Set while a merge plays; presses and releases are ignored until the new tiles drop.
    bool ismerging;
    GameObject pointer;
    GameObject selected;
    /// <summary>
    /// linkList holds the chain in drag order, and its last element is the tile that survives the
    /// merge.
    /// </summary>
    List<Cell> linkList;
    /// <summary>
    /// remindList holds the first adjacent equal pair found by the last game-over check.
    /// </summary>
    List<Cell> remindList;
    int curScore;
    int bestScore;
    public Text curScoreText;
    public Text bestScoreText;


    void Awake()
    {
        linkList = new List<Cell>();
        remindList = new List<Cell>();
        curScore = PlayerPrefs.GetInt("SCORE");
        bestScore = PlayerPrefs.GetInt("BEST_SCORE");
        gridCells = new Cell[5, 5];
    }

	public void NewGame () 
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (gridCells[i, j] != null)
                {
                    // Each slot is emptied before its replacement is created, so a restart leaves
                    // exactly 25 tiles.
                    UnityEngine.Object.DestroyObject(gridCells[i, j].gameObject);
                }
                
                CreateCellObj(i, j);
            }
        }
        curScore = 0;
        UpdateScore();      
	}

    void CreateCellObj(int x, int y)
    {
        Vector3 pos = new Vector3(x * 1.5f, y * 1.5f);
        GameObject g = Instantiate(CellPrefab);
        g.transform.SetParent(transform);
        // New tiles start inactive at height 7.5, above the top row at 6.0, and fall in with a 0.1
        // s stagger per row.
        g.transform.localPosition = new Vector3(x * 1.5f, 7.50f);
        g.transform.localScale=Vector3.one;
        g.SetActive(false);
        Cell cell = g.GetComponent<Cell>();
        gridCells[x, y] = cell;
        cell.Drop(x, y, 0.1f * y);
    }

    void Update ()
    {
        ClickCell();
	}

    void ClickCell()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (InputUtil.CheckMouseOnUI() || ismerging)
            {
                return;
            }

            ishold = true;
            if (pointer == null)
            {
                // pointer is only set here while it is null. Hits on objects whose name lacks
                // "Cell" are discarded, so the chain can only start on a tile.
                pointer = CheckTouchCell(Input.mousePosition);
            }
            if (pointer != null && !pointer.name.Contains("Cell") )
            {
                pointer = null;
            }
            if (pointer != null)
            {
                Cell cell = pointer.GetComponent<Cell>();
                if(cell != null)
                AddCellToList(cell);
            }
        }
        else if (Input.GetMouseButton(0) && ishold)
        {
            if (pointer != null)
            {
                selected = CheckTouchCell(Input.mousePosition);
                // The bar follows the cursor every frame, and it changes only when the cursor
                // reaches a valid neighbour of the chain's end.
                pointer.GetComponent<Cell>().ShowMoveLine();
                if (selected != null && pointer != selected &&selected.name.Contains("Cell"))
                {
                    Cell c1 = pointer.GetComponent<Cell>();
                    Cell c2 = selected.GetComponent<Cell>();
                    if (IsCanLink(c1, c2))
                    {
                        // A new tile gets a link drawn from the previous end. If the tile is
                        // already in the chain, AddCellToList has cut the chain back to it, and it
                        // simply becomes the end again.
                        if (AddCellToList(c2))
                        {
                            c1.SetLinkCell(c2);
                            pointer = selected;
                        }
                        else
                        {
                            pointer = selected;
                        }
                    }
                }
            }

        }
        else if (Input.GetMouseButtonUp(0) && ishold && !ismerging)
        {
            pointer = null;
            selected = null;
            LinkLine();   
        }
    }

    /// <summary>
    /// 检测鼠标点击格子
    /// </summary>
    /// <returns></returns>
    GameObject CheckTouchCell(Vector3 mouseposition)
    {
        Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(mouseposition);
        Vector2 screenPos = new Vector2(mouseWorld.x, mouseWorld.y);
        // The screen point is moved into world space, and the first 2D collider under it is
        // returned, or null if there is none.
        if (Physics2D.OverlapPoint(screenPos))
        {
            return Physics2D.OverlapPoint(screenPos).gameObject;
        }
        return null;
    }

    bool IsCanLink(Cell c1,Cell c2)
    {
        // Only equal values at distance one in the same column or row can link: (2,3)-(2,4) passes
        // and the diagonal (2,3)-(3,4) fails.
        if (c1 != c2 && c1.numValue == c2.numValue)
        {
            if (c1.column == c2.column && Mathf.Abs(c1.row - c2.row) == 1)
            {
                return true;
            }
            if (c1.row == c2.row && Mathf.Abs(c1.column - c2.column) == 1)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 连接方块
    /// </summary>
    bool LinkLine() 
    {
        showResult.gameObject.SetActive(false);
        // A press without a drag leaves a single tile in the chain, so it is cleared and nothing
        // merges.
        if (linkList.Count < 2)
        {
            ishold = false;
            for (int i = 0; i < linkList.Count; i++)
            {
                linkList[i].CancelLinkCell();
            }
            linkList.Clear();
            return false;
        }    
        Cell last = linkList[linkList.Count - 1];
        for (int i = 0; i < linkList.Count-1; i++)
        {
            Cell c = linkList[i];
            // Every tile except the last slides into the last one and is destroyed there.
            c.MoveToCell(last);
            c.CancelLinkCell();
        }
        last.CancelLinkCell();
        // The timeline runs as follows. At 0.2 s the merge is scored, at 0.3 s the board refills,
        // at 0.5 s input is unlocked and at 1.0 s the board is checked for game over. The refill
        // waits until the 0.2 s slides have destroyed their tiles, so those slots read as null.
        ismerging = true;
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.2f);
        s.AppendCallback(() => {
           
                StartCoroutine(PlayReward(last));
                // AddCells has to run before the Clear, because it takes the chain length. Three
                // 4s give an 8 and add 8 to the score.
                last.AddCells(linkList.Count);
                linkList.Clear();
                curScore += last.numValue;
                UpdateScore();
            });
        s.AppendInterval(0.1f);
        s.AppendCallback(() => {
            DropNewCells();
        });
        s.AppendInterval(0.2f);

        s.AppendCallback(() => {
            ishold = false;
            ismerging = false;
        });
        s.AppendInterval(0.5f);
        s.AppendCallback(() => {
            if (CheckIsGameOver())
            {
                ShowGameOver();
            }
            else
            {
                for (int i = 0; i < remindList.Count; i++)
                {
                    print(remindList[i].column + " " + remindList[i].row);
                }
                print("not over");
            }
        });
        return true;
    }

    /// <summary>
    /// 下落并补充空格子
    /// </summary>
    void DropNewCells()
    {
        // Each column is scanned from the bottom up. Every gap pulls down the nearest tile above
        // it, and a gap with nothing above gets a fresh tile from the top. For example, with rows
        // 1 and 2 empty, the row 3 tile falls to 1 with a 0.1 s delay and the row 4 tile falls to
        // 2 with 0.2 s. Rows 3 and 4 are then created, so every slot is filled again.
        for (int i = 0; i < 5; i++)
        {
            int emptyCount = 0;
            for (int j = 0; j < 5; j++)
            {
                if (gridCells[i, j] == null)
                {
                    emptyCount++;
                    int emptyRow = j;
                    Cell cell = null;
                    for (int k = emptyRow + 1; k < 5; k++)
                    {
                        if (gridCells[i, k] != null)
                        {
                            cell = gridCells[i, k];
                            gridCells[i, k] = null;
                            gridCells[i, emptyRow] = cell;
                            cell.Drop(i, emptyRow, emptyCount * 0.1f);
                            break;
                        }
                    }
                    if (cell == null)
                    {
                        CreateCellObj(i, emptyRow);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 添加cell
    /// </summary>
    /// <param name="cell"></param>
    /// <returns></returns>
    bool AddCellToList(Cell cell)
    {
        // A tile that is not in the chain is appended and returns true. For a tile that is already
        // in it, every tile linked after it is removed and its links are cleared, which returns
        // false. With A→B→C→D, revisiting B leaves A, B.
        Cell find = linkList.Find((Cell obj) => { return obj == cell; });
        if (find == null)
        {
            linkList.Add(cell);
            cell.SetSelected();
            print("linkList.Count  " + linkList.Count);
            showResult.gameObject.SetActive(true);
            // The preview shows the merge result for the current length, and one of the sound
            // effects "1" to "11" plays, or "12" for twelve or more tiles.
            showResult.power = cell.power;
            showResult.AddCells(linkList.Count);

            if (linkList.Count > 0 && linkList.Count < 12)
            {
                AudioManager.Instance.PlaySoundEffect(string.Format("{0}", linkList.Count));
            }
            else
            {
                AudioManager.Instance.PlaySoundEffect("12");                
            }
            return true;
        }
        else
        {
            Cell curCell = find;
            Cell nextCell = curCell.linkCell;
            curCell.CancelLinkCell();
            while (true)
            {
                if (nextCell != null)
                {
                    linkList.Remove(nextCell);
                    curCell = nextCell;
                    nextCell = nextCell.linkCell;
                    curCell.CancelLinkCell();
                }
                else
                {
                    break;
                }
            }
            print("linkList.Count -  " + linkList.Count);
            showResult.power = cell.power;
            showResult.AddCells(linkList.Count);   
            if (linkList.Count > 0 && linkList.Count < 12)
            {
                AudioManager.Instance.PlaySoundEffect(string.Format("{0}", linkList.Count));
            }
            else
            {
                AudioManager.Instance.PlaySoundEffect("12");                
            }
            return false;
        }
    }

    IEnumerator PlayReward(Cell cell)
    {
        // The banner uses the merged tile's colour and a random phrase, scales in over 0.2 s,
        // stays about 0.6 s and scales out.
        Color color = cell.GetComponent<SpriteRenderer>().color;
        rewardText.color = color;
        rewardText.text = strTexts[UnityEngine.Random.Range(0,strTexts.Length)];
        AudioManager.Instance.PlaySoundEffect("MakeLine");
        rewardText.transform.DOScale(1, 0.2f);
        yield return new WaitForSeconds(0.6f);
        rewardText.transform.DOScale(0, 0.2f);
    }

    void UpdateScore()
    {
        curScoreText.text = curScore.ToString();
        // The best score is stored only when it is beaten. The current score itself is not
        // written.
        if (curScore > bestScore)
        {
            bestScore = curScore;
            PlayerPrefs.SetInt("BEST_SCORE", bestScore);
        }
        bestScoreText.text = bestScore.ToString();
    }

    /// <summary>
    /// 判断游戏结束
    /// </summary>
    /// <returns></returns>
    bool CheckIsGameOver()
    {
        remindList.Clear();

        // Each slot is compared with the neighbour above it and the one to its right, which covers
        // every adjacent pair once. The refill has filled all 25 slots before this runs. The first
        // match is kept in remindList and means the game goes on.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (j < 4 && gridCells[i, j].numValue == gridCells[i, j + 1].numValue)
                {
                    remindList.Add(gridCells[i, j]);
                    remindList.Add(gridCells[i, j + 1]);
                    return false;
                }
                else if (i < 4 && gridCells[i, j].numValue == gridCells[i + 1, j].numValue)
                {
                    remindList.Add(gridCells[i, j]);
                    remindList.Add(gridCells[i + 1, j]);
                    return false;
                }
            }
        }
        return true;
    }

    void ShowGameOver()
    {
        BasePopUp.Show<GameOverPopUp>("GameOverPopUp", null);
    }

    public void ShowGamePause()
    {
        BasePopUp.Show<GamePausePopUp>("GamePausePopUp", null);
    }
}

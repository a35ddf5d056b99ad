/*
 * Drives one tile of the merge grid: its power, its value 2^power, its colour and text size, its
 * animated drops and its link line. Awake rolls a starting power, and every later change goes
 * through UpDateCell so that value, label, tint and line colour stay in step. The grid manager
 * places tiles with Drop, chains them with SetLinkCell and CancelLinkCell, and merges them with
 * MoveToCell on the consumed tiles and AddCells on the one that survives.
 */
using UnityEngine;
using DG.Tweening;



public class Cell : MonoBehaviour {

    /// <summary>
    /// numScale keeps this object's authored scale so small values can return to it after a large
    /// value shrank the label.
    /// </summary>
    public TextMesh num;
    public Color[] colors;
    public  SpriteRenderer line;
    int valueNum;
    public int column;
    public int row;
    private Cell m_linkCell;       
    public int power = 1;
    Vector3 numScale;

    public int numValue { get { return valueNum; } set { valueNum = value; } }
    public Cell linkCell { get { return m_linkCell; } set { m_linkCell = value; } }

    void Awake()
    {
        numScale = num.transform.localScale;
        // Range(0,4) yields 0 to 3. A roll of 3 gives power 3 (value 8) and 2 gives power 2 (value
        // 4), while both 0 and 1 give power 1 (value 2), so a 2 is twice as likely as the others.
        int r = Random.Range(0,4);
        if (r==3)
        {
            power = 3;
        }
        else if (r==2)
        {
            power = 2;
        }
        else
        {
            power = 1;
        }
        UpDateCell(power);
    }

    void UpDateCell(int p)
    {
        power = p;
        // The tint index wraps every ten powers: p=1 uses colors[0], p=10 uses colors[9], and p=11
        // uses colors[0] again. colors needs at least ten entries.
        valueNum = (int)Mathf.Pow(2, p);
        num.text = valueNum.ToString();
        int colorInt = 0;
        if (p % 10 != 0)
        {
            colorInt = p % 10 - 1;
        }
        else
        {
            colorInt = 9;
        }
        transform.GetComponent<SpriteRenderer>().color = colors[colorInt];
        // A three-digit value such as 128 (p=7) shrinks the label to 0.06, and 1024 (p=10) or more
        // shrinks it to 0.045.
        if (valueNum >= 100 && valueNum < 1000)
        {
            num.transform.localScale = new Vector3(0.06f, 0.06f);
        }
        else if (valueNum >= 1000)
        {
            num.transform.localScale = new Vector3(0.045f, 0.045f);
        }
        else
        {
            num.transform.localScale = numScale;
        }
        line.color = colors[colorInt];
    }

    /// <summary>
    /// 下落
    /// </summary>
    /// <param name="c">列</param>
    /// <param name="r">行</param>
    /// <param name="delay"></param>
    public void Drop(int c,int r,float delay = 0)
    {
        // Grid slots sit 1.5 units apart in the parent's space, so column 2, row 3 lands at (3,
        // 4.5). The tile stays inactive until its delay ends and then slides there over 0.3 s.
        Vector3 pos = new Vector3(c * 1.5f, r * 1.5f );
        column = c;
        row = r;
        Sequence s = DOTween.Sequence();
        s.AppendInterval(delay);
        s.AppendCallback(() => { gameObject.SetActive(true); });
        s.Append(transform.DOLocalMove(pos, 0.30f));
    }

    public void SetLinkCell(Cell cell)
    {
        linkCell = cell;
        Vector2 pos1 = new Vector2(transform.localPosition.x, transform.localPosition.y);
        Vector2 pos2 = new Vector2(cell.transform.localPosition.x, cell.transform.localPosition.y);
        // Vector2.Angle is unsigned (0 to 180), so it is negated when the target is lower. The bar
        // then points toward the linked tile, is stretched to their distance and is 0.3 thick.
        float angle = Vector2.Angle(pos2 - pos1, Vector2.right);
        if (pos2.y < pos1.y)
        {
            angle = -angle;
        }
        line.size = new Vector2(Vector2.Distance(pos2, pos1), 0.3f);
        line.transform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    public void CancelLinkCell()
    {
        linkCell = null;
        // A zero-size bar is how the link line is hidden.
        line.size= Vector2.zero;
    }



    public void SetSelected()
    {
        Sequence s = DOTween.Sequence();
        s.Append(transform.DOScale(1.05f, 0.1f));
        s.Append(transform.DOScale(1f, 0.1f));
    }

    public void MoveToCell(Cell toCell)
    {
        transform.DOLocalMove(toCell.transform.localPosition, 0.2f).OnComplete(()=>
        {
            // The tile is destroyed once it reaches the target. Unity then treats its gridCells
            // entry as null, which is how the refill finds empty slots.
            DestroyImmediate(this.gameObject);
        });
    }

    public void AddCells(int cellCount)
    {
        // Merging n tiles adds floor(log2 n) to the power: 2 or 3 tiles add 1 and 4 to 7 add 2, so
        // three 4s (power 2) become power 3, which is an 8. n must be at least 1, or the log is
        // not finite.
        power += Mathf.FloorToInt(Mathf.Log(cellCount,2));
        UpDateCell(power);
    }

    public void ShowMoveLine()
    {
        // The cursor is moved into this tile's local space, so the bar stretches from the line's
        // anchor to the pointer while dragging.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);         
        Vector2 pos1 = new Vector2(line.transform.localPosition.x, line.transform.localPosition.y);
        Vector2 pos2 = transform.InverseTransformPoint(pos);
        float angle = Vector2.Angle(pos2 - pos1, Vector2.right);
        if (pos2.y < pos1.y)
        {
            angle = -angle;
        }
        line.size = new Vector2(Vector2.Distance(pos2, pos1), 0.3f);
        line.transform.localRotation = Quaternion.Euler(0, 0, angle);
    }
}

using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Plays through the example's scene and input, as the program does.
public class GameTests
{
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("BEST_SCORE", 5);
        PlayScene.Build();
    }

    // Sets a tile's value through Cell's own members: power p gives 2^p.
    static void Set(int c, int r, int p)
    {
        PlayScene.At(c, r).power = p - 1;
        PlayScene.At(c, r).AddCells(2);
    }

    static string[] Board()
    {
        return Enumerable.Range(0, 25).Select(i => PlayScene.At(i % 5, i / 5)?.num.text).ToArray();
    }

    // A merge, then a board with no equal neighbours before the game-over check.
    static void EndGame()
    {
        Set(0, 4, 1);
        Set(1, 4, 1);
        Assert.True(PlayScene.Drag("0,4 1,4"));
        PlayScene.Run(0.8f);
        for (int i = 0; i < 25; i++)
        {
            Set(i % 5, i / 5, 1 + (i % 5 + i / 5) % 2);
        }
        PlayScene.Run(0.7f);
        Assert.IsType<GameOverPopUp>(Object.FindObjectOfType<BasePopUp>());
    }

    static void AssertNewBoard(Cell old)
    {
        Assert.Null(Object.FindObjectOfType<BasePopUp>());
        Assert.NotEqual(old, PlayScene.At(0, 0));
        Assert.Equal("0", PlayScene.grid.curScoreText.text);
    }

    [Fact]
    public void NewGame()
    {
        Assert.All(Board(), t => Assert.Contains(t, new[] { "2", "4", "8" }));
        Assert.Equal("0", PlayScene.grid.curScoreText.text);
        Assert.Equal("5", PlayScene.grid.bestScoreText.text);
    }

    [Fact]
    public void LinkAndMerge()
    {
        for (int c = 0; c < 3; c++)
        {
            Set(c, 0, 2);
        }
        Cell above = PlayScene.At(0, 1), last = PlayScene.At(2, 0);
        Assert.True(PlayScene.Drag("0,0 1,0 2,0"));
        // A tap during the merge animation neither joins the chain nor merges it again.
        Assert.True(PlayScene.Command("4,0"));
        Assert.Equal(last, PlayScene.At(2, 0));
        Assert.Equal("8", last.num.text);
        Assert.Equal("8", PlayScene.grid.curScoreText.text);
        Assert.Equal(8, PlayerPrefs.GetInt("BEST_SCORE"));
        Assert.Equal(0, above.row);
        Assert.Equal(0, above.transform.localPosition.y);
        Assert.All(Board(), Assert.NotNull);
    }

    [Fact]
    public void ChainRules()
    {
        Set(0, 4, 3);
        Set(1, 3, 3);
        Set(1, 4, 2);
        string[] board = Board();
        PlayScene.Command("0,4 1,3 1,4");
        PlayScene.Command("3,0");
        Assert.Equal(board, Board());
        Assert.Equal("0", PlayScene.grid.curScoreText.text);

        for (int c = 0; c < 3; c++)
        {
            Set(c, 2, 4);
        }
        PlayScene.Command("0,2 1,2 2,2 1,2");
        Assert.Equal("32", PlayScene.At(1, 2).num.text);
        Assert.Equal("16", PlayScene.At(2, 2).num.text);
        Assert.Equal("32", PlayScene.grid.curScoreText.text);
    }

    [Fact]
    public void GameOverBlocksTheBoardUntilClosed()
    {
        EndGame();
        Set(1, 0, 1);
        string[] board = Board();
        PlayScene.Command("0,0 1,0");
        Assert.Equal(board, Board());
        PlayScene.Command("close");
        Assert.Null(Object.FindObjectOfType<BasePopUp>());
        Assert.Equal(board, Board());
        Assert.Equal("4", PlayScene.grid.curScoreText.text);
    }

    [Fact]
    public void GameOverNewGame()
    {
        EndGame();
        Cell old = PlayScene.At(0, 0);
        PlayScene.Command("new");
        AssertNewBoard(old);
    }

    [Fact]
    public void PauseNewGame()
    {
        Cell old = PlayScene.At(0, 0);
        PlayScene.Command("pause");
        Assert.IsType<GamePausePopUp>(Object.FindObjectOfType<BasePopUp>());
        PlayScene.Command("new");
        AssertNewBoard(old);
    }
}

using UnityEngine;

public class BoardManager : MonoBehaviour
{
	private static BoardManager instance;
	public static BoardManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(BoardManager)) as BoardManager;
				if(instance == null)
				{
					Debug.LogError("[GalmeLor] BoardManager not found!");
				}
			}
			return instance;
		}
	}

	public enum Board
	{
		loadingScreen,
		mainMenu,
		startMenu,
		shop,
		resultScreen,
		continueGamePopup,
		waitForPM,
	}

	public BoardAnim[] boards;

	private Board currentBoard = Board.loadingScreen;
	public Board CurrentBoard
	{
		get
		{
			return currentBoard;
		}
	}

	public bool CurrentBoardIs(Board board)
	{
		return currentBoard == board;
	}

	public void ShowBoard(Board board)
	{
		BoardAnim current = boards[(int)currentBoard];
		BoardAnim next = boards[(int)board];
		if(current != null && (next == null || !next.dontHideOther))
		{
			current.Hide();
		}
		if(next != null)
		{
			next.Show();
		}
		currentBoard = board;
	}

	public void HideControlls()
	{
		boards[(int)currentBoard].HideControls();
	}

	public void ShowControlls()
	{
		GuiRectAnim[] controllsAnims = boards[(int)currentBoard].controllsAnims;
		for(int i = 0; i < controllsAnims.Length; i++)
		{
			controllsAnims[i].Show();
		}
	}
}

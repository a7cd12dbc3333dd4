/*
 * Switches between UI boards chosen by the Board enum and records which one is current. When a
 * game run starts from the main menu, it moves to the start menu. The boards array is indexed by
 * (int)Board, so its order must follow the enum.
 */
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

	void Start()
	{
		GameManager.Instance.OnGameRun += HandleGameRun;
	}

	private void HandleGameRun()
	{
		if(currentBoard == Board.mainMenu)
		{
			ShowBoard(Board.startMenu);
		}
	}

	public bool CurrentBoardIs(Board board)
	{
		return currentBoard == board;
	}

	public void ShowBoard(Board board)
	{
		// boards needs an entry for every Board value. A null entry still hides the other boards
		// and still updates currentBoard.
		BoardAnim next = boards[(int)board];
		// A board with dontHideOther is shown on top, and every board already shown stays visible.
		if(next == null || !next.dontHideOther)
		{
			// the board under the waiting screen goes too
			for(int i = 0; i < boards.Length; i++)
			{
				if(boards[i] != null && boards[i] != next && boards[i].isShown)
				{
					boards[i].Hide();
				}
			}
		}
		if(next != null)
		{
			next.Show();
		}
		currentBoard = board;
	}

	public void HideControlls()
	{
		// This acts on the board recorded as current, so it depends on ShowBoard having been
		// called for the visible board.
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

using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VierGewinnt;
using Xunit;

// Windows Forms under Mono is not meant for forms on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VierGewinnt.Tests
{
	/// <summary>
	/// Builds the form as Main does and reaches its private members by reflection.
	/// </summary>
	public class VierGewinntFormTests
	{
		private const BindingFlags Privat = BindingFlags.NonPublic | BindingFlags.Instance;
		private VierGewinntForm form = NewForm();

		/// <summary>
		/// Shown as Application.Run shows it; the computer's move comes back to this thread.
		/// </summary>
		private static VierGewinntForm NewForm()
		{
			VierGewinntForm form = new VierGewinntForm();
			form.Show();
			return form;
		}

		private object Get(string name)
		{
			return typeof(VierGewinntForm).GetField(name, Privat).GetValue(this.form);
		}

		private void Set(string name, object value)
		{
			typeof(VierGewinntForm).GetField(name, Privat).SetValue(this.form, value);
		}

		private object Call(string name, params object[] args)
		{
			return typeof(VierGewinntForm).GetMethods(Privat)
				.First(m => m.Name == name && m.GetParameters().Length == args.Length)
				.Invoke(this.form, args);
		}

		private static int Field(object move, string name)
		{
			return (int)move.GetType().GetField(name).GetValue(move);
		}

		private Board Brett
		{
			get { return (Board)Get("board"); }
		}

		private SquareControl Square(int row, int col)
		{
			return ((SquareControl[,])Get("squareControls"))[row, col];
		}

		private string State
		{
			get { return Get("gameState").ToString(); }
		}

		/// <summary>
		/// Raises Click as a mouse click does, through the handler the form wired.
		/// </summary>
		private static void Click(Control control)
		{
			typeof(Control).GetMethod("OnClick", Privat).Invoke(control, new object[] { EventArgs.Empty });
		}

		private Thread CompiThread
		{
			get { return (Thread)Get("makeCompiMoveThread"); }
		}

		/// <summary>
		/// Waits for the computer's thread while handling messages, as the message loop would.
		/// </summary>
		private static bool Finish(Thread compi)
		{
			for (int i = 0; i < 3000 && !compi.Join(10); i++)
				Application.DoEvents();
			return !compi.IsAlive;
		}

		/// <summary>
		/// Player's click on (row, col), then waits for the computer's reply.
		/// </summary>
		private void Play(int row, int col)
		{
			Click(Square(row, col));
			Assert.True(Finish(CompiThread));
		}

		/// <summary>
		/// Three moves of each side, then the click: from the seventh stone on the computer
		/// searches three plies, so its reply takes a while.
		/// </summary>
		private void ClickWhileGameRuns(int row, int col)
		{
			Play(2, 7);
			Play(5, 5);
			Play(7, 2);
			Click(Square(row, col));
		}

		/// <summary>
		/// Places stones of one colour, given as "rc" pairs such as "24 34".
		/// </summary>
		private static Board Place(Board board, int color, string squares)
		{
			foreach (string s in squares.Split(' '))
				board.MakeMove(color, s[0] - '0', s[1] - '0');
			return board;
		}

		/// <summary>
		/// A game in progress with black to move; the move count follows the stones.
		/// </summary>
		private void BlackToMove(string white, string black)
		{
			Place(this.Brett, Board.White, white);
			Place(this.Brett, Board.Black, black);
			Set("MoveCount", (white + " " + black).Split(' ').Length);
			Set("currentColor", Board.Black);
			Set("gameState", Enum.Parse(Get("gameState").GetType(), "ComputerMove"));
		}

		[Fact]
		public void PlayerMove_ClickPlacesWhiteStoneMarksItNewAndHandsTurnToComputer()
		{
			ClickWhileGameRuns(6, 8);
			try {
				Assert.Equal(Board.White, this.Brett.GetSquareContents(6, 8));
				Assert.True(Square(6, 8).IsNew);
				Assert.False(Square(7, 2).IsNew);
				Assert.Equal("ComputerMove", State);
				Assert.True(CompiThread.IsAlive);
			} finally {
				Call("KillCompiThread");
			}
		}

		[Fact]
		public void ComputerMove_RepliesOnItsOwnThreadTowardCentreAndOpensAtFourFour()
		{
			// Der Zug selbst landet im GUI-Thread, nur die Suche nicht.
			int[] displayThread = { 0 };
			((Panel)Get("TogPanel")).Invalidated += (s, e) => displayThread[0] = Thread.CurrentThread.ManagedThreadId;
			Click(Square(2, 7));
			Thread compi = CompiThread;
			Assert.True(Finish(compi));
			Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, compi.ManagedThreadId);
			Assert.Equal(Thread.CurrentThread.ManagedThreadId, displayThread[0]);
			Assert.Equal(Board.Black, this.Brett.GetSquareContents(3, 6));
			Assert.True(Square(3, 6).IsNew);
			Assert.Equal("PlayerMove", State);

			// After a win the new game goes on with NextMove, so the computer opens it.
			Call("NewGame");
			Call("NextMove");
			Assert.True(Finish(CompiThread));
			Assert.Equal(Board.Black, this.Brett.GetSquareContents(4, 4));
		}

		[Fact]
		public void GetBestMove_TakesOwnWinAndBlocksWhiteFour()
		{
			// Black four, one end blocked by white: (7,5) wins, and a white three tempts elsewhere.
			BlackToMove("25 11 22 33", "35 45 55 65");
			Set("suchTiefe", 3);	// as MakeComputerMove sets it from six stones on
			object move = Call("GetBestMove", this.Brett);
			Assert.Equal(7, Field(move, "row"));
			Assert.Equal(5, Field(move, "col"));

			// Black four beside a dead white stone: the win's rank must not overflow to white's side.
			this.form = NewForm();
			BlackToMove("00", "01 10 11 35 45 55 65");
			Set("suchTiefe", 2);
			move = Call("GetBestMove", this.Brett);
			Assert.Equal(5, Field(move, "col"));
			Assert.True(Field(move, "rank") < 0);

			// White four with (1,4) free, while black could make an open four at (6,1) or (6,5).
			this.form = NewForm();
			BlackToMove("24 34 44 54 35 36", "64 62 63 43");
			this.form.MakeComputerMove();
			Assert.Equal(Board.Black, this.Brett.GetSquareContents(1, 4));
			Assert.Equal("PlayerMove", State);
		}

		[Fact]
		public void CheckForWinner_FindsRunsOfZielTogsOnly()
		{
			string[] lines = {
				"23 24 25 26 27",	// Reihe fest, Spalte läuft
				"32 42 52 62 72",	// Spalte fest
				"50 61 72 83 94",	// diagonal hoch, am Rand
				"95 86 77 68 59" };	// diagonal runter, am Rand
			foreach (int color in new int[] { Board.White, Board.Black }) {
				foreach (string line in lines)
					Assert.Equal(color, (int)Call("CheckForWinner", Place(new Board(), color, line)));
			}

			Assert.Equal(Board.Empty, (int)Call("CheckForWinner", Place(new Board(), Board.White, "23 24 26 27 28")));	// Lücke
			Board broken = Place(new Board(), Board.White, "23 24 26 27 28");
			broken.MakeMove(Board.Black, 2, 5);
			Assert.Equal(Board.Empty, (int)Call("CheckForWinner", broken));
			Board four = Place(new Board(), Board.White, "23 24 25 26");
			Assert.Equal(Board.Empty, (int)Call("CheckForWinner", four));
			Set("ZielTogs", 4);
			Assert.Equal(Board.White, (int)Call("CheckForWinner", four));
		}

		[Fact]
		public void CalcPoints_ScoresRunOneShortByRoomAndFullRunAsEndGame()
		{
			int W = Board.White, B = Board.Black;
			Assert.Equal(3, (int)Call("CalcPoints", new int[] { 0, 0, W, W, W, W, 0, 0, 0, 0 }, W));
			Assert.Equal(4, (int)Call("CalcPoints", new int[] { B, W, W, W, W, 0, 0, 0, 0, 0 }, W));
			Assert.Equal(100, (int)Call("CalcPoints", new int[] { B, W, W, W, W, B, 0, 0, 0, 0 }, W));
			Assert.False((bool)Get("isEndGame"));
			Assert.Equal(0, (int)Call("CalcPoints", new int[] { 0, W, W, W, W, W, 0, 0, 0, 0 }, W));
			Assert.True((bool)Get("isEndGame"));
		}

		[Fact]
		public void BoardWertung_TakesLowestLineAndTieOneLower()
		{
			Board board = Place(new Board(), Board.White, "01 02 03 04");
			board.MakeMove(Board.Black, 0, 0);
			Assert.Equal(96, (int)Call("BoardWertung", board, Board.White));
			Place(board, Board.White, "91 92 93 94");
			board.MakeMove(Board.Black, 9, 0);
			Assert.Equal(97, (int)Call("BoardWertung", board, Board.White));
		}

		[Fact]
		public void NeuesSpiel_EmptiesBoardAndTakesLengthFromCheckedButton()
		{
			((RadioButton)Get("rb4gew")).Checked = true;
			ClickWhileGameRuns(6, 8);
			Thread compi = CompiThread;
			Set("ZielTogs", 5);
			Click((Button)Get("btnNewGame"));
			Assert.Equal(4, (int)Get("ZielTogs"));
			// The search still running stops and does not play into the new game.
			Assert.False(compi.IsAlive);
			Application.DoEvents();
			Assert.Equal(0, (int)Get("MoveCount"));
			for (int r = 0; r < 10; r++) {
				for (int c = 0; c < 10; c++)
					Assert.Equal(Board.Empty, this.Brett.GetSquareContents(r, c));
			}
			Assert.Equal("PlayerMove", State);
		}

		[Fact]
		public void RadioButtons_SetLengthAndStartNewGame()
		{
			Play(2, 7);
			((RadioButton)Get("rb4gew")).Checked = true;
			Assert.Equal(4, (int)Get("ZielTogs"));
			Assert.Equal(0, (int)Get("MoveCount"));
			Assert.Equal(Board.Empty, this.Brett.GetSquareContents(3, 6));
			Assert.False(((RadioButton)Get("rb5gew")).Checked);

			Play(2, 7);
			((RadioButton)Get("rb5gew")).Checked = true;
			Assert.Equal(5, (int)Get("ZielTogs"));
			Assert.Equal(Board.Empty, this.Brett.GetSquareContents(2, 7));
		}

		[Fact]
		public void Beenden_EndsRunningComputerMoveAndClosesWindow()
		{
			ClickWhileGameRuns(6, 8);
			Thread compi = CompiThread;
			Assert.True(compi.IsAlive);
			Click((Button)Get("btnExit"));
			Assert.False(compi.IsAlive);
			Assert.Equal(7, (int)Get("MoveCount"));	// the reply never lands
			Assert.Null(CompiThread);
			Assert.True(this.form.IsDisposed);
		}

		[Fact]
		public void SquareControl_PaintsStoneBoardColourAndRedRing()
		{
			SquareControl square = new SquareControl(0, 0);
			MethodInfo onPaint = typeof(SquareControl).GetMethod("OnPaint", Privat);
			Func<int, bool, Bitmap> paint = (contents, isNew) => {
				square.Contents = contents;
				square.IsNew = isNew;
				Bitmap bitmap = new Bitmap(square.Width, square.Height);
				using (Graphics g = Graphics.FromImage(bitmap))
					onPaint.Invoke(square, new object[] { new PaintEventArgs(g, square.ClientRectangle) });
				return bitmap;
			};
			int beside = square.Width / 2 + 3;
			Assert.Equal(Color.Black.ToArgb(), paint(Board.Black, false).GetPixel(beside, beside).ToArgb());
			Assert.Equal(Color.White.ToArgb(), paint(Board.White, false).GetPixel(beside, beside).ToArgb());
			Assert.Equal(SquareControl.NormalBackColor.ToArgb(), paint(Board.Empty, false).GetPixel(beside, beside).ToArgb());

			// Der Ring liegt auf dem Rand des Steins.
			Color edge = paint(Board.White, true).GetPixel(3, square.Height / 2 + 3);
			Assert.True(edge.R > 150 && edge.G < 100 && edge.B < 100, edge.ToString());
			Assert.True(paint(Board.White, false).GetPixel(3, square.Height / 2 + 3).G > 150);
		}
	}
}

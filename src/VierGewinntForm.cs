using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace VierGewinnt {
	public class VierGewinntForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel TogPanel;
		private Board board;
		private SquareControl[,] squareControls;
		private System.Windows.Forms.Panel BrettPanel;
		private int currentColor = Board.White;
		private enum GameState {GameOver, PlayerMove, ComputerMove, MoveCompleted, Paused};
		private GameState gameState = GameState.GameOver;
		private bool isGameWon;
		private struct ComputerMove
		{
			public int row;
			public int col;
			public int rank;

			public ComputerMove(int row, int col)
			{
				this.row = row;
				this.col = col;
				this.rank = 0;
			}
		}

		private Thread makeCompiMoveThread;
		
		private static readonly int gameTimerInterval = 25;
		/// <summary>
		/// Leaves 128 of headroom below Int32.MaxValue; GetBestMove adds it back for its opening
		/// bound, and leaf ranks add the board score to it, which lies between -100 and 100.
		/// </summary>
		private static int maxWertung = Int32.MaxValue-128;
		
		private System.Windows.Forms.Timer gameTimer = new System.Windows.Forms.Timer();
		private int ZielTogs = 5;
		
		private int suchTiefe = 0;
		private int MoveCount = 0;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rb4gew;
		private System.Windows.Forms.RadioButton rb5gew;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Button btnNewGame;
		private bool isEndGame = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
		private static string alphabet = "ABCDEFGHIKLMNOPQRSTU";

		public VierGewinntForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            
			
			this.board = new Board();
			
			// Initialisiere Board Navigation
			this.squareControls = new SquareControl[10,10];
			for (int row = 0; row < 10; row++)
			{
				for (int col = 0; col < 10; col++)
				{
					this.squareControls[row, col] = new SquareControl(row, col);
					// Left comes from the row and Top from the column, so a board row is drawn as
					// a screen column. Squares are added row by row, and UpdateBoardDisplay and
					// RemoveNewMarker rely on square [r, i] sitting at index r*10 + i of TogPanel.
					this.squareControls[row, col].Left = row * this.squareControls[row, col].Width;
					this.squareControls[row, col].Top = col * this.squareControls[row, col].Height;
					this.TogPanel.Controls.Add(this.squareControls[row, col]);
					this.squareControls[row, col].Click +=	new EventHandler(OnSquareControlClick);
				}
			}

			this.KeyPress += new KeyPressEventHandler(OnKeyPress);
			this.NewGame();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.TogPanel = new System.Windows.Forms.Panel();
			this.btnExit = new System.Windows.Forms.Button();
			this.BrettPanel = new System.Windows.Forms.Panel();
			this.btnNewGame = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rb5gew = new System.Windows.Forms.RadioButton();
			this.rb4gew = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// TogPanel
			// 
			this.TogPanel.Location = new System.Drawing.Point(24, 24);
			this.TogPanel.Name = "TogPanel";
			this.TogPanel.Size = new System.Drawing.Size(336, 320);
			this.TogPanel.TabIndex = 0;
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(368, 312);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(104, 32);
			this.btnExit.TabIndex = 1;
			this.btnExit.Text = "Beenden";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// BrettPanel
			// 
			this.BrettPanel.Location = new System.Drawing.Point(8, 8);
			this.BrettPanel.Name = "BrettPanel";
			this.BrettPanel.Size = new System.Drawing.Size(352, 336);
			this.BrettPanel.TabIndex = 2;
			// 
			// btnNewGame
			// 
			this.btnNewGame.Location = new System.Drawing.Point(368, 264);
			this.btnNewGame.Name = "btnNewGame";
			this.btnNewGame.Size = new System.Drawing.Size(104, 32);
			this.btnNewGame.TabIndex = 3;
			this.btnNewGame.Text = "Neues Spiel";
			this.btnNewGame.Click += new System.EventHandler(this.btnNewGame_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.rb5gew,
																					this.rb4gew});
			this.groupBox1.Location = new System.Drawing.Point(368, 184);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(104, 72);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Spiel";
			// 
			// rb5gew
			// 
			this.rb5gew.Checked = true;
			this.rb5gew.Location = new System.Drawing.Point(16, 48);
			this.rb5gew.Name = "rb5gew";
			this.rb5gew.Size = new System.Drawing.Size(80, 16);
			this.rb5gew.TabIndex = 1;
			this.rb5gew.TabStop = true;
			this.rb5gew.Text = "5 Gewinnt";
			this.rb5gew.CheckedChanged += new System.EventHandler(this.rb5gew_CheckedChanged);
			// 
			// rb4gew
			// 
			this.rb4gew.Location = new System.Drawing.Point(16, 24);
			this.rb4gew.Name = "rb4gew";
			this.rb4gew.Size = new System.Drawing.Size(80, 16);
			this.rb4gew.TabIndex = 0;
			this.rb4gew.Text = "4 Gewinnt";
			this.rb4gew.CheckedChanged += new System.EventHandler(this.rb4gew_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(368, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "Computer =  schwarz";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(368, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Spieler      =  weiss";
			// 
			// VierGewinntForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(480, 357);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label2,
																		  this.label1,
																		  this.groupBox1,
																		  this.btnNewGame,
																		  this.btnExit,
																		  this.TogPanel,
																		  this.BrettPanel});
			this.Name = "VierGewinntForm";
			this.Text = "X Gewinnt";
			this.Load += new System.EventHandler(this.VierGewinntForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Main-Methode
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new VierGewinntForm());
		}

	    protected void OnKeyPress(object sender, KeyPressEventArgs e) {
		      if (this.gameState == GameState.Paused)
			      this.gameState = GameState.ComputerMove;
	    }

		private void OnSquareControlClick(object sender, System.EventArgs e) 
		{
			if (this.gameState == GameState.PlayerMove) {
				SquareControl s = (SquareControl)sender;
				this.MakeMove(s.Row, s.Col);
			}
		}

		private void btnNewGame_Click(object sender, System.EventArgs e)
		{
			if (this.rb4gew.Checked)
				this.ZielTogs = 4;
			else if (this.rb5gew.Checked)
				this.ZielTogs = 5;

			this.NewGame();
		}

		/// <summary>
		/// Neues Spiel starten. 
		/// </summary>
		private void NewGame() 
		{
			this.KillCompiThread();
			this.currentColor = Board.White;
			this.board.SetupNewGame();
			this.MoveCount = 0;
			this.gameState = GameState.PlayerMove;	

			UpdateBoardDisplay();
			this.gameTimer.Start();	
		}

		/// <summary>
		/// Zug ausführen
		/// </summary>
		/// <param name="row">Reihe (Zeile)</param>
		/// <param name="col">Spalte</param>
		private void MakeMove(int row, int col)
		{
			if (this.board.GetSquareContents(row, col) != Board.Empty)
			{
				System.Windows.Forms.MessageBox.Show("Ungültiger Zug!");
				return;
			}
			
			this.MoveCount++;

			RemoveNewMarker();
			this.board.MakeMove(this.currentColor, row, col);
			this.squareControls[row,col].IsNew = true;
			this.UpdateBoardDisplay();
			
			int winningColor = CheckForWinner(this.board);
			if (winningColor != Board.Empty) {
				GameWon(winningColor);
			}
			this.NextMove();
		}

		/// <summary>
		/// Wechselt die Farbe; ist der Computer am Zug, wird sein Zug in einem eigenen Thread gestartet
		/// </summary>
		private void NextMove()
		{
			this.currentColor = -this.currentColor;
			if (this.currentColor == Board.White)
				this.gameState = GameState.PlayerMove;
			else
			{
				this.gameState = GameState.ComputerMove;
				// A new thread per computer move; IsBackground lets the process exit while a
				// search is still running.
				this.makeCompiMoveThread = new Thread(new ThreadStart(this.MakeComputerMove));
				this.makeCompiMoveThread.IsBackground = true;
				this.makeCompiMoveThread.Priority = ThreadPriority.Lowest;
				this.makeCompiMoveThread.Name = "Compi Move";
				this.makeCompiMoveThread.Start();
			}
		}
		
		/// <summary>
		/// Aktualisiert das Spielfeld im Bildschirm
		/// </summary>
		private void UpdateBoardDisplay() 
		{
			for (int r = 0; r < 10; r++)
			{
				for (int i = 0; i < 10; i++)
				{
					SquareControl s = (SquareControl)this.TogPanel.Controls[r*10 + i];
					s.Contents = board.GetSquareContents(r, i);
				}
			}
			this.TogPanel.Refresh();
		}
		
		private void RemoveNewMarker() {
			for (int r = 0; r < 10; r++) {
				for (int i = 0; i < 10; i++) {
					SquareControl s = (SquareControl)this.TogPanel.Controls[r*10 + i];
					s.IsNew = false;
				}
			}
		}

		/// <summary>
		/// Überprüft, ob die gegebene Farbe gewonnen hat
		/// </summary>
		private int CheckForWinner(Board board) 
		{
			// Returns the color of the first run that reaches ZielTogs stones, or Empty. A change
			// of value restarts the count at one, so empty stretches never win.
			int togs = 0;
			// Vertikal gewinnt?
			for (int row = 0;row<10;row++)
			{
				int previousColor = Board.Empty;
				int col;
				togs = 0;
				// Row fixed, column varying: since a square's Left comes from its row, this is a
				// column on screen.
				for (col = 0;col<10;col++)
				{
					int squareContent = board.GetSquareContents(row, col);
					
					if (squareContent != previousColor) {
						togs = 1;
						previousColor = squareContent;
					} else {
						togs++;
						if ((togs == this.ZielTogs) && (previousColor != Board.Empty))
							return previousColor;
					}
				}
			}
			// horizontal gewinnt?
			togs = 0;
			for (int col = 0;col<10;col++)
			{
				int previousColor = Board.Empty;
				int row;
				togs = 0;
				for (row = 0; row < 10; row++)
				{
					int squareContent = board.GetSquareContents(row, col);
					
					if (squareContent != previousColor) {
						togs = 1;
						previousColor = squareContent;
					} else {
						togs++;
						if ((togs == this.ZielTogs) && (previousColor != Board.Empty))
							return previousColor;
					}
				}
			}

			// diagonal hoch gewinnt?
			int f = 0;
			// f picks the diagonal with row - col = 10 - f: f = 3 covers (7,0), (8,1), (9,2), f =
			// 10 is the main diagonal, f = 12 runs from (0,2) to (7,9).
			for (f = 0;f<=20;f++)
			{
				int previousColor = Board.Empty;
				int col;
				int row;
				togs = 0;
				for (row = 0; row < f; row++)
				{
					col = row;
					int boardRow = 10-f+row;
					if (col < 10 && boardRow < 10 && col >= 0 && boardRow >= 0)	// Im Brett sitzen
					{
						int squareContent = board.GetSquareContents(boardRow, col);
						if (squareContent != previousColor) {
							togs = 1;
							previousColor = squareContent;
						} else {
							togs++;
							if ((togs == this.ZielTogs) && (previousColor != Board.Empty))
								return previousColor;
						}
					}
				}
			}

			// diagonal runter gewinnt?
			for (f = 0;f<=20;f++)
			{
				int previousColor = Board.Empty;
				int col;
				int row;
				togs = 0;
				// Here row + col = f: f = 0 is the corner (0,0), f = 9 the full diagonal, f = 15
				// runs from (9,6) to (6,9).
				for (row = 0; row <= f; row++)
				{
					col = row;
					int boardRow = f-row;
					if (col < 10 && boardRow < 10 && col >= 0 && boardRow >= 0)	// Im Brett sitzen
					{
						int squareContent = board.GetSquareContents(boardRow, col);
						if (squareContent != previousColor) {
							togs = 1;
							previousColor = squareContent;
						} else {
							togs++;
							if ((togs == this.ZielTogs) && (previousColor != Board.Empty))
								return previousColor;
						}
					}
				}
			}

			return Board.Empty;
		}

		/// <summary>
		/// Computerzug , wird als gesonderter Thread zum beschleunigen ausgeführt
		/// </summary>
		public void MakeComputerMove()
		{
			// MoveCount counts both sides' stones. Since depth starts at 1 and the level equal to
			// suchTiefe is scored without going deeper, this looks three plies ahead once six
			// stones are down, two before that.
			if (this.MoveCount >= 6)
				this.suchTiefe = 3;
			else
				this.suchTiefe = 2;
			ComputerMove bm = this.GetBestMove(this.board);
			// Der Zug selbst läuft im GUI-Thread; ein neues Spiel seit der Suche verwirft ihn.
			this.Invoke(new MethodInvoker(delegate {
				if (this.gameState == GameState.ComputerMove)
					this.MakeMove(bm.row, bm.col);
			}));
		}

		private void KillCompiThread() 
		{
			// Nothing to stop if no computer move was started or its thread has ended; the field
			// is cleared in finally, so later calls return here.
			if (this.makeCompiMoveThread == null || 
				this.makeCompiMoveThread.ThreadState == ThreadState.Stopped) return;
			try 
			{
				try
				{
					this.makeCompiMoveThread.Abort();
					this.makeCompiMoveThread.Join();
				}
				catch (Exception)
				{
				}
			} finally 
			{
				this.makeCompiMoveThread = null;
			}
		}

		/// <summary>
		/// Neues Spiel wird gestartet wenn eine Farbe gewonnen hat
		/// </summary>
		private void GameWon(int color) {
			if (color == Board.White)
				MessageBox.Show("Weiss gewinnt!");
			else
				MessageBox.Show("Schwarz gewinnt!"); 
			this.NewGame();
		}

		private void VierGewinntForm_Load(object sender, System.EventArgs e)
		{	
		}

		#region Computer Spielzug
		private ComputerMove GetBestMove(Board board)
		{
			int alpha = VierGewinntForm.maxWertung + 128; // gibt es sicher nicht. Sonst ist Feld IsEndGame
			int beta = -alpha;
			return GetBestMove(board, this.currentColor, 1, alpha, beta);
		}

		/// <summary>
		/// Computer Make Move für das eigentliche Spiel
		/// </summary>
		private ComputerMove GetBestMove(Board board, int color, int depth, int alpha, int beta)
		{
			ComputerMove bestMove = new ComputerMove(-1, -1);
			bestMove.rank = 0;
			if (this.MoveCount == 0)
			{
				bestMove = new ComputerMove(4, 4);
				return bestMove;
			}
			else if(this.MoveCount == 1)
			{
				// Reply to the first stone with its diagonal neighbour one step toward the centre:
				// (2,7) gives (3,6), and 9 becomes 8 while 0 becomes 1, so the reply stays on the
				// board.
				int stoneRow = 0;
				int stoneCol = 0;
				int replyRow = 0;
				int replyCol = 0;

				for (int row = 0; row < 10; row++)
				{
					for (int col = 0; col < 10; col++)
						if (this.board.GetSquareContents(row, col) != Board.Empty)
						{
							stoneRow = row;
							stoneCol = col;
						}
				}
				if (stoneRow < 5)
					replyRow = stoneRow + 1;
				else
					replyRow = stoneRow - 1;
				if (stoneCol < 5)
					replyCol = stoneCol + 1;
				else
					replyCol = stoneCol - 1;

				bestMove = new ComputerMove(replyRow, replyCol);
				return bestMove;
			}
			else
			{
				// Alle Moeglichkeiten uebertesten
				for (int row = 0; row < 10; row++) 
				{
					for (int col = 0; col < 10; col++) 
					{
						if (board.GetSquareContents(row, col) == Board.Empty)
						{
							ComputerMove move = new ComputerMove(row, col);
							Board tempBoard = new Board(board);
							tempBoard.MakeMove(color, move.row, move.col);
							// utility rausfinden:
							// < 0 -> schwarz gewinnt
							// > 0 -> weiss gewinnt

							// Alpha beta algorithmus:
							int nextColor = -color;
							// CalcPoints sets isEndGame whenever it meets ZielTogs in a row; it is
							// cleared before each move is scored, so a win found in a deeper level
							// does not end the search of the moves after it.
							this.isEndGame = false;
							int bw = BoardWertung(tempBoard, Board.White);
							int bb = BoardWertung(tempBoard, Board.Black);
							// White's score minus black's, so positive favours white. At a
							// finished position or the depth limit the rank is pushed past
							// maxWertung in that sign's direction: boardWertung -5 gives
							// -maxWertung - 5, and 0 stays 0.
							int boardWertung = bw - bb;
							// End Game oder Max Depth reached? -> maxWertung in richtung der Siegerfarbe plus boardWertung
							if (this.isEndGame || depth == this.suchTiefe)
								if (boardWertung < 0)
									move.rank = -maxWertung + boardWertung;
								else if (boardWertung > 0)
									move.rank = maxWertung + boardWertung;
								else
									move.rank = 0;
							else
							{
								// Otherwise take the rank of the other color's best reply; white
								// raises beta and black lowers alpha with it.
								move.rank = GetBestMove(tempBoard, nextColor, depth+1, alpha, beta).rank;
								if (color == Board.White && move.rank > beta)
									beta = move.rank;
								if (color == Board.Black && move.rank < alpha)
									alpha = move.rank;
							}
							
							// A rank past the opposing bound ends this level at once, reporting
							// the bound instead of the move's own rank.
							if (color == Board.White && move.rank > alpha) 
							{
								move.rank = alpha;
								return move;
							} 
							if (color == Board.Black && move.rank < beta) 
							{
								move.rank = beta;
								return move;
							}

							// Bestes Board auswählen
							if (bestMove.row < 0)
								// alle rank koennen 0 sein, dann wird der erste Zug zurueckgegeben
								bestMove = move;
							else if (color * move.rank > color * bestMove.rank)
								bestMove = move;
						}
					}
				}
				// bestMove is the first square with the best rank for color, since color * rank
				// lets one comparison prefer high ranks for white and low ranks for black. It
				// stays (-1, -1) only when no square is empty.
				return bestMove;
			}
		}
		
		/// <summary>
		/// Wertung des aktuellen Boards für die gewünschte Farbe 
		/// Ziel ist es mindestens eine Spalte mit ZielTogs Steinen zu haben und
		/// beide Enden nicht geblockt. Je mehr offene Enden desto besser. Je mehr bereits
		/// Steine, desto besser.
		/// </summary>
		/// <param name="board">Aktuelles Board-Layout</param>
		/// <param name="color">Farbe</param>
		/// <returns>Wertung. Je höher die Zahl desto wertvoller.</returns>
		private int BoardWertung(Board board, int color) 
		{
			// Wertung aller Zeilen
			int minimalWert = 100;
			// minimalWert becomes the lowest CalcPoints over all 62 lines (10 + 10 + 21 + 21), and
			// a tie lowers it by one more. Example: two lines scoring 4 give minimalWert 3 and a
			// result of 97.
			int calcWert = 0;
			int[] zeile;
			// Vertikale Zeilen (Spalten)
			for (int row = 0;row<10;row++)
			{
				zeile = new int[10];
				int r = 0;
				for (int col = 0;col<10;col++)
				{
					zeile[r] = board.GetSquareContents(row, col);
					r++;
				}
				// Spalte ausgewertet -> errechne Wertung für die Spalte
				calcWert = CalcPoints(zeile, color);
				if (calcWert < minimalWert) 
					minimalWert = calcWert;
				else
					if (calcWert == minimalWert)
						minimalWert = calcWert-1;
			}
			// horizontal gewinnt?
			for (int col = 0;col<10;col++)
			{
				zeile = new int[10];
				int r = 0;
				for (int row = 0;row<10;row++)
				{
					zeile[r] = board.GetSquareContents(row, col);
					r++;
				}
				calcWert = CalcPoints(zeile, color);
				if (calcWert < minimalWert) 
					minimalWert = calcWert;
				else
					if (calcWert == minimalWert)
						minimalWert = calcWert-1;
			}
			// diagonal hoch gewinnt?
			int f = 0;
			for (f = 0;f<=20;f++)
			{
				int col;
				int row;
				zeile = new int[10];
				int r = 0;
				// Off-board cells write -2 at the next free slot; a leading one is overwritten by
				// the first copied cell, and a trailing one ends the scan in CalcPoints.
				for (row = 0; row < f; row++)
				{
					col = row;
					int boardRow = 10-f+row;
					if (col < 10 && boardRow < 10 && col >= 0 && boardRow >= 0)	// Im Brett sitzen
					{
						zeile[r] = board.GetSquareContents(boardRow, col);
						r++;

					}
					else
						zeile[r] = -2;
				}
				// Spalte auswerten
				calcWert = CalcPoints(zeile, color);
				if (calcWert < minimalWert) 
					minimalWert = calcWert;
				else
					if (calcWert == minimalWert)
						minimalWert = calcWert-1;
			}

			// diagonal runter gewinnt?
			f = 0;
			for (f = 0;f<=20;f++)
			{
				int col;
				int row;
				zeile = new int[10];
				int r = 0;
				for (row = 0; row <= f; row++)
				{
					col = row;
					int boardRow = f-row;
					if (col < 10 && boardRow < 10 && col >= 0 && boardRow >= 0)	// Im Brett sitzen
					{
						zeile[r] = board.GetSquareContents(boardRow, col);
						r++;
					}
					else
						zeile[r] = -2;
				}
				// Spalte auswerten
				calcWert = CalcPoints(zeile, color);
				if (calcWert < minimalWert) 
					minimalWert = calcWert;
				else
					if (calcWert == minimalWert)
						minimalWert = calcWert-1;
			}
			return 100-minimalWert;
		}
		
		/// <summary>
		/// Vergibt Wertung für eine Farbspalte( die Kreuze () sind nicht mehr vorhanden):
		///   OOOO   3		OOO(...)O  9
		///   OOO( ) 4
		///   OOO(X) 6		OO(...)OO 11
		///   OO( ) 8
		///   OO(X) 11		OO(..X).. 13
		///   O(X) 14
		/// Zahlen: je kleiner die Zahl, desto besser. String wird mit Minimum immer ausgewwertet.
		/// </summary>
		private int CalcPoints(int[] c, int color) 
		{

			// Scores the best run of color in one line, lower being better: 100 means nothing
			// usable, 0 a run of ZielTogs, which also sets isEndGame. A -2 ends the line.
			int ret = 100;
			int calc = 100;
			int quers = 0;
			int togs = 0;
			int oben = 0;
			int unten = 0;

			for (int i = 0; i < 10; i++) 
			{
				if (c[i] == -2)			// Board Ende erreicht. Auswertung erledigt.
				{
					break;
				}
				
				if (c[i] == color)		// Farbe bekannt, ein Tog gefunden
				{
					togs++; 

					if (togs >= this.ZielTogs) // Spielende!
					{
						ret = 0;
						this.isEndGame = true;
						break;
					}
				}
				else if (i == 9 || c[i] == Board.Empty || c[i] == -color)
				{
					// Freie Enden auswerten
					if (togs > 0)
					{
						// Oben a
						if (i < 10)
							if (c[i] == Board.Empty)
							{
								// oben counts room past the run: 1 for an empty next cell, 1 more
								// for an empty or own cell beyond it; an own stone there also
								// counts in quers, and an empty cell after that stone adds one.
								oben++;
							    if (i < 9)
							      if (c[i+1] == Board.Empty) 
								      oben++;
						          else if (c[i+1] == color)
						          {
									  oben ++;
								      quers++;
							          if (i < 8 && c[i+2] == Board.Empty) 
								          oben ++;
								  }
							}
						// Unten
						if (i-togs > 0)
						{
						    // i - togs is the run's first index, so this looks before the run: a
						    // run at 3..5 closed at i = 6 checks 2 and, if that is empty, 1 and
						    // possibly 0.
						    if (c[i-togs-1] == Board.Empty)
							{
							  unten++;
							  if (i-togs > 1)
								if (c[i-togs-2] == Board.Empty) 
									unten++;
								else if (c[i-togs-2] == color)
								{
									unten++;
									quers++;
									if (i-togs > 2 && c[i-togs-3] == Board.Empty) 
										unten ++;
								}
							}
						}
					}
					// Wertung berechnen

					if (togs == this.ZielTogs-1) 
					{//OOOO  Fast Gewonnen!
						// A run one short of ZielTogs scores 3 with room on both sides, 4 with
						// room on one, and 100 with none. Shorter runs need two or three free
						// cells to escape 100. quers, an own stone past a one-cell gap, takes 2
						// off.
						if (unten + oben == 0) // Tot 
							calc = 100;
						else if (unten == 0 || oben == 0) // Einmal offen
							calc = 4;
						else 
							calc = 3;		// Auf Gewinn
						if (quers > 0)
							calc = calc - 2;
					} 
					else if (togs == this.ZielTogs-2) 
					{ // OOO   schon gut dabei
						if (unten + oben < 2) // tot
							calc = 100;
						else if (unten == 0 | oben == 0) // halb offen
							calc = 8;
						else 
							calc = 6;
						if (quers > 0)
							calc = calc - 2; // tut weh!
					} 
						else if (togs == this.ZielTogs-3) 
					{ // OO guter Ansatz. 
						if (unten + oben < 3) // tot
							calc = 100;
						else if (unten == 0 || oben == 0) 
							calc = 11;
						else 
							calc = 9;
						if (quers > 0) 
						{
							calc = calc - 2; // tut weh!
							// wenn 3 andere Orts hoch oder runter -> umso besser
							if (unten >= 3 || oben >= 3)
								calc --;
						}
					} 
						else if (togs == this.ZielTogs-4) 
					{ // naja. 
						if (unten + oben < 3) // tot
							calc = 100;
						else if (unten == 0 || oben == 0) 
							calc = 14;
						else 
							calc = 12;
						if (quers > 0) 
						{
							calc = calc - 2; // tut weh!
							// wenn 3 andere Orts hoch oder runter -> umso besser
							if (unten >= 3 || oben >= 3)
								calc --;
						}
					} 
					// Anzahl Steine wird nicht gezählt, da nur ein Wert ausgewertet wird
					oben = 0;
					unten = 0;
					togs = 0;
					quers = 0;
					if (calc <= ret) 
						ret = calc;
				}
			}

			return ret;
		}
		#endregion

		#region GUI

		/// <summary>
		/// Button GUI: Steine im 4er Track
		/// </summary>
		private void rb4gew_CheckedChanged(object sender, System.EventArgs e)
		{
			this.ZielTogs = 4;
			this.NewGame();
		}

		/// <summary>
		/// Button GUI: Steine im 5er Track
		/// </summary>
		private void rb5gew_CheckedChanged(object sender, System.EventArgs e)
		{
			this.ZielTogs = 5;
			this.NewGame();
		}

		/// <summary>
		/// Spiel beenden
		/// </summary>
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.KillCompiThread();
			this.Close();
		}
		#endregion
	}
}

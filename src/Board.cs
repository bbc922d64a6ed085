namespace VierGewinnt
{
	/// <summary>
	/// Summary description for Board.
	/// </summary>
	public class Board
	{	
		/// <summary>
		/// Colors are signed so the opposing color is the negation; the form swaps turns and the
		/// search alternates sides by flipping the sign.
		/// </summary>
		public static readonly int Black = -1;
		public static readonly int Empty = 0;
		public static readonly int White =  1;

		private int[,] squares;

		public Board() 
		{
			this.squares = new int[10, 10];
			for (int row = 0; row < 10; row++) {
				for (int col = 0; col < 10; col++) {
					this.squares[row, col] = Board.Empty;
				}
			}
		}
		
		/// <summary>
		/// Deep copy of the grid, so the search can try a move on its own board without touching
		/// the game in progress.
		/// </summary>
		public Board(Board board) {
			this.squares = new int[10, 10];
			for (int row = 0; row < 10; row++) {
				for (int col = 0; col < 10; col++) {
					this.squares[row, col] = board.squares[row, col];
				}
			}
		}

		/// <summary>
		/// Gibt die Inhalte eines Feldes zurück
		/// </summary>
		public int GetSquareContents(int row, int col) 
		{
			return this.squares[row, col];
		}
		
		/// <summary>
		/// Bringt das Brett in die Ausgangsposition
		/// </summary>
		public void SetupNewGame() 
		{
			// die Figuren in die Ausgangsposition stellen.
			for (int row = 0; row < 10; row++) {
				for (int col = 0; col < 10; col++) {
					this.squares[row, col] = Board.Empty;
				}
			} 
		}
		
		
		public void MakeMove(int color, int row, int col)
		{
			squares[row, col] = color;
		}
	}
}

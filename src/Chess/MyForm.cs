/*
 * Runs a Windows Forms chess board: a 480 by 384 picture box is painted from the byte board
 * Module1.pos and takes mouse clicks, and menu items start games or a mate-puzzle mode. A human
 * move goes from two board clicks through humanPlay, which checks it against Module1.legalPlays,
 * and then computerPlay answers with Module1.thinkPlay; both mark the last move for drawing. Mode
 * flags shared by the handlers decide what a click means: SolvePut places pieces, bSolve steps
 * through a found mate, promotion waits for a piece choice, and otherwise the click is normal
 * play. Painting only reads these fields and pos, so handlers that change them call Invalidate or
 * Refresh.
 */
using System;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Chess
{
	public partial class MyForm : Form
	{
		private Container components;
		private PictureBox pictureBox1;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem ゲームGToolStripMenuItem;
		private ToolStripMenuItem 先手AToolStripMenuItem;
		private ToolStripMenuItem 後手BToolStripMenuItem;
		private ToolStripMenuItem 終了XToolStripMenuItem;
		private ToolStripMenuItem 盤面逆転TToolStripMenuItem;
		private ToolStripMenuItem 先手CToolStripMenuItem;
		private ToolStripMenuItem 後手DToolStripMenuItem;
		private ToolStripMenuItem 詰めチェスPToolStripMenuItem;
		private ToolStripMenuItem 入力IToolStripMenuItem;
		private ToolStripMenuItem 解くLToolStripMenuItem;
		private ToolStripMenuItem その他QToolStripMenuItem;
		private Image Image01;
		private Image Image02;
		private Image Image03;
		private Image Image04;
		private Image Image05;
		private Image Image06;
		private Image Image07;
		private Image Image11;
		private Image Image12;
		private Image Image13;
		private Image Image14;
		private Image Image15;
		private Image Image16;
		private Image Image17;
		private Image ImageRed;
		private Image ImageBlue;
		private Image ImageWpromote;
		private Image ImageBpromote;
		private Image ImageSolve;
		private Point ulCorner;
		private bool Standard;
		private bool SolvePut;
		/// <summary>
		/// sx, sy, tx, ty hold the last move's from and to squares in board columns and rows; all
		/// zero (from equals to) means nothing is highlighted.
		/// </summary>
		private int sx;
		private int sy;
		private int tx;
		private int ty;
		private bool bMouseClick;
		/// <summary>
		/// The selected source square in board coordinates, already flipped back when the board is
		/// drawn reversed; it is valid only while bMouseClick is set.
		/// </summary>
		private int from_x;
		private int from_y;
		private int to_x;
		private int to_y;
		/// <summary>
		/// Stays 0 until a game is started, and board clicks are ignored while it is 0.
		/// </summary>
		private int SELForENEMY;
		private bool promotion;
		private byte SolvePiece;
		private bool bSolve;
		private int SolveDepth;
		/// <summary>
		/// Index of the next stored solution play to replay; it is reset to 0 for each solve.
		/// </summary>
		private int sI;

		/// <summary>
		/// base.Dispose sits in finally, so the form's own disposal still runs if disposing the
		/// components throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					this.DisposeComponents();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private void DisposeComponents()
		{
			// Disposal is skipped when no components were ever added.
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		public MyForm()
		{
			// Paths are relative to the working directory, and Image.FromFile throws if a file is
			// missing, before the form is built.
			this.Image01 = Image.FromFile("Graphics/01.png");
			this.Image02 = Image.FromFile("Graphics/02.png");
			this.Image03 = Image.FromFile("Graphics/03.png");
			this.Image04 = Image.FromFile("Graphics/04.png");
			this.Image05 = Image.FromFile("Graphics/05.png");
			this.Image06 = Image.FromFile("Graphics/06.png");
			this.Image07 = Image.FromFile("Graphics/07.png");
			this.Image11 = Image.FromFile("Graphics/11.png");
			this.Image12 = Image.FromFile("Graphics/12.png");
			this.Image13 = Image.FromFile("Graphics/13.png");
			this.Image14 = Image.FromFile("Graphics/14.png");
			this.Image15 = Image.FromFile("Graphics/15.png");
			this.Image16 = Image.FromFile("Graphics/16.png");
			this.Image17 = Image.FromFile("Graphics/17.png");
			this.ImageRed = Image.FromFile("Graphics/red.png");
			this.ImageBlue = Image.FromFile("Graphics/blue.png");
			this.ImageWpromote = Image.FromFile("Graphics/Wpromote.png");
			this.ImageBpromote = Image.FromFile("Graphics/Bpromote.png");
			this.ImageSolve = Image.FromFile("Graphics/Solve.png");
			// initialized stays false if InitializeComponent throws, so the finally block disposes
			// the half-built form before the exception leaves the constructor.
			bool initialized = false;
			try
			{
				this.InitializeComponent();
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// The picture box holds 10 by 8 cells of 48 pixels: the board fills columns 0 to 7, and
		/// columns 8 and 9 are the promotion or placement palette.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MyForm));
			this.pictureBox1 = new PictureBox();
			this.menuStrip1 = new MenuStrip();
			this.ゲームGToolStripMenuItem = new ToolStripMenuItem();
			this.先手AToolStripMenuItem = new ToolStripMenuItem();
			this.後手BToolStripMenuItem = new ToolStripMenuItem();
			this.終了XToolStripMenuItem = new ToolStripMenuItem();
			this.盤面逆転TToolStripMenuItem = new ToolStripMenuItem();
			this.先手CToolStripMenuItem = new ToolStripMenuItem();
			this.後手DToolStripMenuItem = new ToolStripMenuItem();
			this.詰めチェスPToolStripMenuItem = new ToolStripMenuItem();
			this.入力IToolStripMenuItem = new ToolStripMenuItem();
			this.解くLToolStripMenuItem = new ToolStripMenuItem();
			this.その他QToolStripMenuItem = new ToolStripMenuItem();
			((ISupportInitialize)this.pictureBox1).BeginInit();
			this.menuStrip1.SuspendLayout();
			base.SuspendLayout();
			this.pictureBox1.Image = (Image)componentResourceManager.GetObject("pictureBox1.Image");
			this.pictureBox1.Location = new Point(48, 48);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(480, 384);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
			this.pictureBox1.MouseClick += new MouseEventHandler(this.pictureBox1_MouseClick);
			this.menuStrip1.Items.AddRange(new ToolStripItem[]
			{
				this.ゲームGToolStripMenuItem,
				this.盤面逆転TToolStripMenuItem,
				this.詰めチェスPToolStripMenuItem,
				this.その他QToolStripMenuItem
			});
			this.menuStrip1.Location = new Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new Size(784, 24);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			this.ゲームGToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.先手AToolStripMenuItem,
				this.後手BToolStripMenuItem,
				this.終了XToolStripMenuItem
			});
			this.ゲームGToolStripMenuItem.Name = "ゲームGToolStripMenuItem";
			this.ゲームGToolStripMenuItem.Size = new Size(62, 20);
			this.ゲームGToolStripMenuItem.Text = "ゲーム(&G)";
			this.先手AToolStripMenuItem.Name = "先手AToolStripMenuItem";
			this.先手AToolStripMenuItem.Size = new Size(114, 22);
			this.先手AToolStripMenuItem.Text = "先手(&A)";
			this.先手AToolStripMenuItem.Click += new EventHandler(this.先手AToolStripMenuItem_Click);
			this.後手BToolStripMenuItem.Name = "後手BToolStripMenuItem";
			this.後手BToolStripMenuItem.Size = new Size(114, 22);
			this.後手BToolStripMenuItem.Text = "後手(&B)";
			this.後手BToolStripMenuItem.Click += new EventHandler(this.後手BToolStripMenuItem_Click);
			this.終了XToolStripMenuItem.Name = "終了XToolStripMenuItem";
			this.終了XToolStripMenuItem.Size = new Size(114, 22);
			this.終了XToolStripMenuItem.Text = "終了(&X)";
			this.終了XToolStripMenuItem.Click += new EventHandler(this.終了XToolStripMenuItem_Click);
			this.盤面逆転TToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.先手CToolStripMenuItem,
				this.後手DToolStripMenuItem
			});
			this.盤面逆転TToolStripMenuItem.Name = "盤面逆転TToolStripMenuItem";
			this.盤面逆転TToolStripMenuItem.Size = new Size(81, 20);
			this.盤面逆転TToolStripMenuItem.Text = "盤面逆転(&T)";
			this.先手CToolStripMenuItem.Name = "先手CToolStripMenuItem";
			this.先手CToolStripMenuItem.Size = new Size(114, 22);
			this.先手CToolStripMenuItem.Text = "先手(&C)";
			this.先手CToolStripMenuItem.Click += new EventHandler(this.先手CToolStripMenuItem_Click);
			this.後手DToolStripMenuItem.Name = "後手DToolStripMenuItem";
			this.後手DToolStripMenuItem.Size = new Size(114, 22);
			this.後手DToolStripMenuItem.Text = "後手(&D)";
			this.後手DToolStripMenuItem.Click += new EventHandler(this.後手DToolStripMenuItem_Click);
			this.詰めチェスPToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.入力IToolStripMenuItem,
				this.解くLToolStripMenuItem
			});
			this.詰めチェスPToolStripMenuItem.Name = "詰めチェスPToolStripMenuItem";
			this.詰めチェスPToolStripMenuItem.Size = new Size(81, 20);
			this.詰めチェスPToolStripMenuItem.Text = "詰めチェス(&P)";
			this.入力IToolStripMenuItem.Name = "入力IToolStripMenuItem";
			this.入力IToolStripMenuItem.Size = new Size(180, 22);
			this.入力IToolStripMenuItem.Text = "入力(&I)";
			this.入力IToolStripMenuItem.Click += new EventHandler(this.入力IToolStripMenuItem_Click);
			this.解くLToolStripMenuItem.Name = "解くLToolStripMenuItem";
			this.解くLToolStripMenuItem.Size = new Size(180, 22);
			this.解くLToolStripMenuItem.Text = "解く(&L)";
			this.解くLToolStripMenuItem.Click += new EventHandler(this.解くLToolStripMenuItem_Click);
			this.その他QToolStripMenuItem.Name = "その他QToolStripMenuItem";
			this.その他QToolStripMenuItem.Size = new Size(67, 20);
			this.その他QToolStripMenuItem.Text = "その他(&Q)";
			this.その他QToolStripMenuItem.Click += new EventHandler(this.その他QToolStripMenuItem_Click);
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Lime;
			base.ClientSize = new Size(784, 561);
			base.Controls.Add(this.pictureBox1);
			base.Controls.Add(this.menuStrip1);
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MainMenuStrip = this.menuStrip1;
			base.Name = "MyForm";
			this.Text = "Chess Ver 5.00";
			((ISupportInitialize)this.pictureBox1).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private unsafe void pictureBox1_Paint(object sender, PaintEventArgs e)
		{
			// Indexed by the low four bits of a square's byte; codes 8 and 9 reuse the images of
			// codes 4 and 6.
			Image[] white = { null, this.Image01, this.Image02, this.Image03, this.Image04, this.Image05, this.Image06, this.Image07, this.Image04, this.Image06 };
			Image[] black = { null, this.Image11, this.Image12, this.Image13, this.Image14, this.Image15, this.Image16, this.Image17, this.Image14, this.Image16 };
			for (int y = 0; y < 8; y++)
			{
				for (int x = 0; x < 8; x++)
				{
					// Board coordinates: square = (y + 2) * 16 + x + 2, turned half round when not Standard.
					int bx = this.Standard ? x : 7 - x;
					int by = this.Standard ? y : 7 - y;
					this.ulCorner = new Point(x * 48, y * 48);
					if (this.bMouseClick && bx == this.from_x && by == this.from_y)
					{
						e.Graphics.DrawImage(this.ImageRed, this.ulCorner);
					}
					// This is skipped when from equals to, so the all-zero reset after newGame
					// draws no blue squares.
					if ((this.sx != this.tx || this.sy != this.ty) && (bx == this.sx && by == this.sy || bx == this.tx && by == this.ty))
					{
						e.Graphics.DrawImage(this.ImageBlue, this.ulCorner);
					}
					// The low four bits are the piece code and bits 16 and 32 are the side; a byte
					// with neither side bit counts as empty.
					int p = *((byte*)Module1.pos + by * 16 + bx + 34);
					if ((p & 48) != 0)
					{
						// Pieces of side SELForENEMY get the white images, so the human's pieces
						// are white when sel is 16 and black when it is 32.
						e.Graphics.DrawImage(((p & 48) == this.SELForENEMY ? white : black)[p & 15], this.ulCorner);
					}
				}
			}
			this.ulCorner = new Point(384, 0);
			if (this.promotion)
			{
				e.Graphics.DrawImage(this.SELForENEMY == 16 ? this.ImageWpromote : this.ImageBpromote, this.ulCorner);
			}
			if (this.SolvePut)
			{
				e.Graphics.DrawImage(this.ImageSolve, this.ulCorner);
			}
		}

		private unsafe void pictureBox1_MouseClick(object sender, MouseEventArgs e)
		{
			int x = e.X / 48;
			int y = e.Y / 48;
			if (this.SolvePut)
			{
				// The palette: white's and black's pawn to king in two columns, and a blank cell below.
				if (x >= 8 && y < 7)
				{
					// For example, column 9, row 2 gives 32 + 2 + 1 = 35, and row 6 gives 0, which
					// clears a square when placed.
					this.SolvePiece = (byte)(y < 6 ? (x == 8 ? 16 : 32) + y + 1 : 0);
				}
				else if (x < 8)
				{
					*((byte*)Module1.pos + y * 16 + x + 34) = this.SolvePiece;
					// Placement writes unflipped coordinates; this holds because 入力 starts from
					// newGame(16, true).
					Module1.countPosition(Module1.pos);
				}
			}
			else if (this.bSolve)
			{
				// Plays are replayed one per click, with side 16 on even indices and side 32 on
				// odd ones.
				Play* play = (Play*)((IntPtr)Module1.think + 65580) + this.sI;
				Module1.makePlay(Module1.pos, this.sI % 2 == 0 ? 16 : 32, play);
				this.markPlay(play);
				this.bSolve = ++this.sI < *(int*)((IntPtr)Module1.think + 65572);
			}
			else if (this.promotion)
			{
				// Only rows 0 to 3 of column 8 pick a promotion code of 1 to 4; other clicks keep
				// waiting.
				if (x == 8 && y < 4)
				{
					this.promotion = false;
					this.humanPlay(y + 1);
				}
			}
			else if (x < 8 && !Module1.gameOver && this.SELForENEMY != 0)
			{
				if (!this.Standard)
				{
					x = 7 - x;
					y = 7 - y;
				}
				// Clicking any of the human's pieces selects it, even when one is already
				// selected.
				if ((*((byte*)Module1.pos + y * 16 + x + 34) & 16) != 0)
				{
					this.bMouseClick = true;
					this.from_x = x;
					this.from_y = y;
				}
				else if (this.bMouseClick)
				{
					this.to_x = x;
					this.to_y = y;
					// A piece of code 1 for side 16 reaching row 0 first passes pr 1 to check
					// legality only; the palette choice then replays the move.
					this.promotion = y == 0 && *((byte*)Module1.pos + this.from_y * 16 + this.from_x + 34) == 17;
					this.humanPlay(this.promotion ? 1 : 0);
				}
			}
			this.pictureBox1.Invalidate();
		}

		/// <summary>
		/// Plays the human's move from (from_x, from_y) to (to_x, to_y) when it is legal, then the
		/// computer answers. While promotion is set a legal move only waits for the choice.
		/// </summary>
		private unsafe void humanPlay(int pr)
		{
			// Each play is read as its source square byte, then its target byte, then a promotion
			// int at offset 8, which must equal pr; plain moves need pr 0.
			Play* plays = stackalloc Play[256];
			int n = Module1.legalPlays(Module1.pos, 16, plays);
			for (int i = 0; i < n; i++)
			{
				if (*(byte*)(plays + i) == this.from_y * 16 + this.from_x + 34 && *((byte*)(plays + i) + 1) == this.to_y * 16 + this.to_x + 34 && *(int*)((IntPtr)(plays + i) + 8) == pr)
				{
					if (!this.promotion)
					{
						Module1.makePlay(Module1.pos, 16, plays + i);
						this.bMouseClick = false;
						// Refresh paints at once, so the human's move is shown before the computer
						// starts thinking.
						this.pictureBox1.Refresh();
						this.computerPlay();
					}
					return;
				}
			}
			// An illegal target clears promotion but keeps the selection, so the next click can
			// try another square.
			this.promotion = false;
		}

		private unsafe void computerPlay()
		{
			Play* plays = stackalloc Play[256];
			// thinkPlay returning 0 means the computer has no move; inCheck tells checkmate from
			// stalemate.
			if (Module1.thinkPlay(Module1.pos, Module1.think, 32, 3) == 0)
			{
				this.gameEnd(Module1.inCheck(Module1.pos, 32) != 0 ? "Checkmate: you win." : "Stalemate: draw.");
				return;
			}
			Play* play = (Play*)((IntPtr)Module1.think + 65580);
			Module1.makePlay(Module1.pos, 32, play);
			this.markPlay(play);
			// After the reply, the human having no legal move ends the game the same way.
			if (Module1.legalPlays(Module1.pos, 16, plays) == 0)
			{
				this.gameEnd(Module1.inCheck(Module1.pos, 16) != 0 ? "Checkmate: the computer wins." : "Stalemate: draw.");
			}
		}

		private void gameEnd(string text)
		{
			// gameOver blocks further board clicks; Refresh shows the final position before the
			// modal box.
			Module1.gameOver = true;
			this.pictureBox1.Refresh();
			MessageBox.Show(text);
		}

		private unsafe void markPlay(Play* play)
		{
			// This reverses the 16-wide square index: square 87 gives 87 % 16 - 2 = 5 and 87 / 16
			// - 2 = 3.
			this.sx = *(byte*)play % 16 - 2;
			this.sy = *(byte*)play / 16 - 2;
			this.tx = *((byte*)play + 1) % 16 - 2;
			this.ty = *((byte*)play + 1) / 16 - 2;
		}

		/// <summary>
		/// SELForENEMY is the side that plays white: 16 when the human moves first.
		/// </summary>
		private unsafe void newGame(int sel, bool standard)
		{
			this.SELForENEMY = sel;
			this.Standard = standard;
			this.bMouseClick = this.promotion = this.SolvePut = this.bSolve = false;
			this.sx = this.sy = this.tx = this.ty = 0;
			Module1.gameOver = false;
			Module1.startPosition(Module1.pos, sel);
			this.pictureBox1.Refresh();
			// When sel is 32 the computer moves first from the start position.
			if (sel == 32)
			{
				this.computerPlay();
			}
			this.pictureBox1.Invalidate();
		}

		private void 先手AToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.newGame(16, true);
		}

		private void 後手BToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.newGame(32, true);
		}

		private void 先手CToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.newGame(16, false);
		}

		private void 後手DToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.newGame(32, false);
		}

		private unsafe void 入力IToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.newGame(16, true);
			Module1.clearPosition(Module1.pos);
			// gameOver is set so placement clicks never reach normal play; SolvePiece 0 starts
			// with the blank selected.
			Module1.gameOver = true;
			this.SolvePut = true;
			this.SolvePiece = 0;
			this.pictureBox1.Invalidate();
		}

		private unsafe void 解くLToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Both ints read from pos must be nonzero before solving.
			if (*(int*)((IntPtr)Module1.pos + 4356) == 0 || *(int*)((IntPtr)Module1.pos + 4360) == 0)
			{
				MessageBox.Show("Place both kings first.");
				return;
			}
			this.SolvePut = this.bMouseClick = this.promotion = false;
			Module1.gameOver = true;
			// A result of 0 means no mate was found; otherwise the plays are kept in think for
			// replay through sI.
			this.SolveDepth = Module1.solveMate(Module1.pos, Module1.think);
			this.bSolve = this.SolveDepth != 0;
			this.sI = 0;
			this.pictureBox1.Refresh();
			MessageBox.Show(this.bSolve ? "Mate in " + this.SolveDepth + "." : "No mate in 3 moves or fewer.");
		}

		private void 終了XToolStripMenuItem_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void その他QToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MessageBox.Show("SYDENEX", "2019/07/10");
		}
	}
}

/*
 * Drives the chess window through menu items and simulated clicks, then checks the shared board in
 * Module1.pos and the first move of Think's line to confirm both the human's move and the
 * computer's reply.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Chess;
using Xunit;

public unsafe class FormTests
{
	static byte* board => (byte*)Module1.pos;

	static MyForm Start()
	{
		Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
		return new MyForm();
	}

	static void Menu(MyForm form, int menu, int item) => ((ToolStripMenuItem)form.MainMenuStrip.Items[menu]).DropDownItems[item].PerformClick();

	// A click on the picture box's cell (x, y), 48 pixels a cell.
	static void Click(MyForm form, int x, int y) => typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.Controls[0], new object[] { new MouseEventArgs(MouseButtons.Left, 1, x * 48 + 24, y * 48 + 24, 0) });

	// The computer's last move, first of Think's line, has been played on the board.
	static void AssertAnswered()
	{
		// The line's moves start at 65580 and take 16 bytes each: byte 0 is the from square and
		// byte 1 the to square.
		Play* play = (Play*)((IntPtr)Module1.think + 65580);
		Assert.Equal(0, board[*(byte*)play]);
		Assert.Equal(32, board[*((byte*)play + 1)] & 48);
	}

	[Fact]
	public void WindowStarts()
	{
		MyForm form = Start();
		Assert.Equal("Chess Ver 5.00", form.Text);
		Assert.Equal(4, form.MainMenuStrip.Items.Count);
		Assert.NotNull(((PictureBox)form.Controls[0]).Image);
		Assert.NotNull(form.Icon);
	}

	[Fact]
	public void HumanWhite()
	{
		MyForm form = Start();
		Menu(form, 0, 0);
		Click(form, 4, 6);
		Click(form, 4, 4);
		// Cell (x,y) is square (y + 2) * 16 + x + 2, so this is 134 to 102. The double step writes
		// 23, and the computer's reply turns that back into 17.
		Assert.Equal(17, board[102]);
		AssertAnswered();
	}

	[Fact]
	public void HumanBlack()
	{
		MyForm form = Start();
		Menu(form, 0, 1);
		// 25 on 149 is side 16's unmoved king on column 5.
		Assert.Equal(25, board[149]);
		AssertAnswered();
	}

	[Fact]
	public void HumanWhiteTurned()
	{
		MyForm form = Start();
		Menu(form, 1, 0);
		// On the turned board, cell (x,y) is square 153 - 16y - x, so (3,1) is 134 and (3,3) is
		// 102.
		Click(form, 3, 1);
		Click(form, 3, 3);
		Assert.Equal(17, board[102]);
		AssertAnswered();
	}

	[Fact]
	public void HumanBlackTurned()
	{
		MyForm form = Start();
		Menu(form, 1, 1);
		AssertAnswered();
		Click(form, 4, 1);
		Click(form, 4, 3);
		Assert.Equal(0, board[133]);
		AssertAnswered();
	}

	[Fact]
	public void IllegalMoveIgnored()
	{
		MyForm form = Start();
		Menu(form, 0, 0);
		Click(form, 4, 6);
		Click(form, 4, 3);
		Assert.Equal(17, board[134]);
		Assert.Equal(0, board[85]);
	}

	[Fact]
	public void CastlingEnPassantPromotionFromBoard()
	{
		MyForm form = Start();
		Menu(form, 0, 0);
		RulesTests.Load("r3k3/8/8/8/8/8/8/R3K2R w KQq -");
		Click(form, 4, 7);
		Click(form, 6, 7);
		// Castling from 150 to 152 leaves the king as 22 and moves the rook from 153 to 151 as 20.
		Assert.Equal(22, board[152]);
		Assert.Equal(20, board[151]);
		RulesTests.Load("k7/8/8/pP6/8/8/8/K7 w - a6");
		Click(form, 1, 3);
		Click(form, 0, 2);
		Assert.Equal(17, board[66]);
		Assert.Equal(0, board[82]);
		RulesTests.Load("8/P6k/8/8/8/8/8/K7 w - -");
		// The pawn waits on 50 until a click beside the board, in column 8, picks the piece; row 1
		// there gives 18, a knight.
		Click(form, 0, 1);
		Click(form, 0, 0);
		Assert.Equal(17, board[50]);
		Click(form, 8, 1);
		Assert.Equal(18, board[34]);
		AssertAnswered();
	}

	[Fact]
	public void MateInTwoEnteredAndSolved()
	{
		MyForm form = Start();
		Menu(form, 2, 0);
		foreach (int[] put in new[] { new[] { 9, 5, 0, 0 }, new[] { 8, 5, 2, 3 }, new[] { 8, 3, 7, 7 } })
		{
			Click(form, put[0], put[1]);
			Click(form, put[2], put[3]);
		}
		Assert.Equal(2, Module1.solveMate(Module1.pos, Module1.think));
		Assert.Equal(84, *(byte*)((IntPtr)Module1.think + 65580));
		Assert.Equal(67, *(byte*)((IntPtr)Module1.think + 65581));
	}
}

/*
 * Tests move generation and search directly on the shared Module1.pos and Module1.think. Load
 * turns a FEN into board codes, and Perft counts leaf moves against expected totals. Other tests
 * check the computer's chosen moves and the mate solver. Every test writes the same static memory,
 * so parallel test runs are turned off.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class RulesTests
{
	// Lays out a FEN on Module1.pos, upper case as side 16 at the bottom. Castling rights give the
	// unmoved codes (kings on column 6, or 5 when turned); an en passant square makes its pawn code 7.
	internal static Position* Load(string fen)
	{
		Position* a = Module1.clearPosition(Module1.pos);
		string[] f = fen.Split(' ');
		int sq = 34;
		foreach (char ch in f[0])
		{
			// A row holds 16 squares but only 8 of them are playable, so '/' skips the 8 border
			// squares: after rank 8, sq goes from 42 to 50.
			if (ch == '/') sq += 8;
			else if (char.IsDigit(ch)) sq += ch - '0';
			else *((byte*)a + sq++) = (byte)((char.IsUpper(ch) ? 16 : 32) + " PNBRQK".IndexOf(char.ToUpper(ch)));
		}
		foreach (char ch in f[2].Replace("-", ""))
		{
			int side = char.IsUpper(ch) ? 16 : 32, row = side == 16 ? 144 : 32;
			// A king coded 6 or 9 on column 6 means the normal layout, where K's rook stands at
			// column 9; otherwise the board is turned and K's rook stands at column 2.
			int king = *((byte*)a + row + 6) & 15, col = king == 6 || king == 9 ? 6 : 5;
			*((byte*)a + row + col) = (byte)(side + 9);
			*((byte*)a + row + ((col == 6) == (char.ToUpper(ch) == 'K') ? 9 : 2)) = (byte)(side + 8);
		}
		// For rank 6 the pawn is on row 5 (82 plus the file); for rank 3 it is on row 6 (98 plus
		// the file). Adding 6 turns code 33 into 39, or 17 into 23.
		if (f[3] != "-") *((byte*)a + (f[3][1] == '6' ? 82 : 98) + f[3][0] - 'a') += 6;
		// legalPlays and inCheck read the king squares and attack counts that this sets.
		Module1.countPosition(a);
		return a;
	}

	internal static long Perft(Position* a, int SorE, int depth)
	{
		Play* plays = stackalloc Play[256];
		int n = Module1.legalPlays(a, SorE, plays);
		if (depth == 1) return n;
		long sum = 0;
		for (int i = 0; i < n; i++)
		{
			Position b = *a;
			Module1.makePlay(&b, SorE, plays + i);
			sum += Perft(&b, 48 - SorE, depth - 1);
		}
		return sum;
	}

	/// <summary>
	/// The last two rows differ only in the rook on h5. Taking en passant there would empty the
	/// fifth rank and expose the king, so the count is 4 moves instead of 5.
	/// </summary>
	[Theory]
	[InlineData("r3k2r/p1ppqpb1/bn2pnp1/3PN3/1p2P3/2N2Q1p/PPPBBPPP/R3K2R w KQkq -", 3, 97862)]
	[InlineData("r2k3r/pppbbppp/P1q2n2/3p2P1/3np3/1PNP2NB/1BPQPP1P/R2K3R b KQkq -", 3, 97862)]
	[InlineData("8/2p5/3p4/KP5r/1R3p1k/8/4P1P1/8 w - -", 4, 43238)]
	[InlineData("r3k2r/Pppp1ppp/1b3nbN/nP6/BBP1P3/q4N2/Pp1P2PP/R2Q1RK1 w kq -", 3, 9467)]
	[InlineData("r2q1rk1/pP1p2pp/Q4n2/bbp1p3/Np6/1B3NBn/pPPP1PPP/R3K2R b KQ -", 3, 9467)]
	[InlineData("rnbq1k1r/pp1Pbppp/2p5/8/2B5/8/PPP1NnPP/RNBQK2R w KQ -", 3, 62379)]
	[InlineData("8/8/8/KPp4r/8/8/8/6k1 w - c6", 1, 4)]
	[InlineData("8/8/8/KPp5/8/8/8/6k1 w - c6", 1, 5)]
	public void LegalMoveCounts(string fen, int depth, long count)
	{
		Assert.Equal(count, Perft(Load(fen), fen.Contains(" w ") ? 16 : 32, depth));
	}

	[Fact]
	public void StartPositionBothWays()
	{
		Module1.startPosition(Module1.pos, 16);
		Assert.Equal(8902, Perft(Module1.pos, 16, 3));
		Module1.startPosition(Module1.pos, 32);
		Assert.Equal(8902, Perft(Module1.pos, 32, 3));
	}

	[Fact]
	public void ComputerTakesHangingPieceAndMates()
	{
		Load("k7/8/8/3q4/8/8/8/K2R4 b - -");
		Module1.thinkPlay(Module1.pos, Module1.think, 32, 3);
		Assert.Equal(149, *(byte*)((IntPtr)Module1.think + 65581));
		Load("1r4k1/8/8/8/8/8/5PPP/6K1 b - -");
		// The rook's step to 147 mates at once, so the line ends after one move.
		Assert.Equal(1, Module1.thinkPlay(Module1.pos, Module1.think, 32, 3));
		Assert.Equal(147, *(byte*)((IntPtr)Module1.think + 65581));
		Load("7r/8/8/8/2k5/8/8/K7 b - -");
		Assert.Equal(3, Module1.thinkPlay(Module1.pos, Module1.think, 32, 3));
		for (int i = 0; i < 3; i++)
			Module1.makePlay(Module1.pos, i % 2 == 0 ? 32 : 16, (Play*)((IntPtr)Module1.think + 65580) + i);
		Play* plays = stackalloc Play[256];
		Assert.Equal(0, Module1.legalPlays(Module1.pos, 16, plays));
		Assert.NotEqual(0, Module1.inCheck(Module1.pos, 16));
	}

	[Fact]
	public void MateSearch()
	{
		Load("k7/8/1K6/8/8/8/8/7R w - -");
		Assert.Equal(1, Module1.solveMate(Module1.pos, Module1.think));
		Module1.startPosition(Module1.pos, 16);
		Assert.Equal(0, Module1.solveMate(Module1.pos, Module1.think));
		// A stalemate scores 0 in search, and solveMate counts only results above 0.
		Load("7k/8/6KP/8/8/8/8/8 w - -");
		Assert.Equal(0, Module1.solveMate(Module1.pos, Module1.think));
	}
}

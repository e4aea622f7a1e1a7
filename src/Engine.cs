using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct Play { }

[StructLayout(LayoutKind.Sequential, Size = 4376)]
internal struct Position { }

[StructLayout(LayoutKind.Sequential, Size = 66604)]
internal struct Think { }

[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct Standard { }

[StructLayout(LayoutKind.Sequential, Size = 264)]
internal struct bucket { }

[StructLayout(LayoutKind.Sequential, Size = 256)]
internal struct data { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct HashEntry { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HINSTANCE__ { }

[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct _iobuf { }

internal partial class Module1
{
internal static unsafe Position* pos = clearPosition((Position*) Marshal.AllocHGlobal(sizeof(Position)));
internal static unsafe Think* think = (Think*) Marshal.AllocHGlobal(sizeof(Think));
internal static bool gameOver;

// Piece values by kind (code & 15), and the steps: 0..3 straight, 4..7 diagonal, 8..15 knight.
internal static readonly int[] value = { 0, 1000, 3500, 3500, 5000, 9000, 0, 1000, 5000, 0 };
internal static readonly int[] dirs = { 1, -1, 16, -16, 15, -15, 17, -17, 14, -14, 18, -18, 31, -31, 33, -33 };

/// <summary>
/// Empties the board and zeroes every count. The squares off rows and columns 2..9 hold 64.
/// </summary>
internal static unsafe Position* clearPosition(Position* a)
{
  for (int i = 0; i < sizeof(Position); i++)
    *((byte*) a + i) = (byte) (i < 256 && (i / 16 < 2 || i / 16 > 9 || i % 16 < 2 || i % 16 > 9) ? 64 : 0);
  return a;
}

/// <summary>
/// The human, side 16, is at the bottom. With the human black (SELForENEMY 32) the board is turned
/// half round, so both kings stand on column 5.
/// </summary>
internal static unsafe void startPosition(Position* a, int SELForENEMY)
{
  byte[] rank = SELForENEMY == 16 ? new byte[] { 8, 2, 3, 5, 9, 3, 2, 8 } : new byte[] { 8, 2, 3, 9, 5, 3, 2, 8 };
  clearPosition(a);
  for (int i = 0; i < 8; i++)
  {
    *((byte*) a + 34 + i) = (byte) (32 + rank[i]);
    *((byte*) a + 50 + i) = (byte) 33;
    *((byte*) a + 130 + i) = (byte) 17;
    *((byte*) a + 146 + i) = (byte) (16 + rank[i]);
  }
  countPosition(a);
}

/// <summary>
/// Reads the kings' squares, the material and the attack counts off the board.
/// </summary>
internal static unsafe void countPosition(Position* a)
{
  *(int*) ((IntPtr) a + 4356) = 0;
  *(int*) ((IntPtr) a + 4360) = 0;
  *(int*) ((IntPtr) a + 4372) = 0;
  for (int sq = 34; sq < 154; sq++)
  {
    int p = *((byte*) a + sq);
    if ((p & 48) == 0)
      continue;
    if ((p & 15) == 6 || (p & 15) == 9)
      *(int*) ((IntPtr) a + ((p & 16) != 0 ? 4356 : 4360)) = sq;
    *(int*) ((IntPtr) a + 4372) += (p & 16) != 0 ? value[p & 15] : -value[p & 15];
  }
  setAttack(a);
}

/// <summary>
/// Counts for every square how many pieces of side 16 (ints at 256) and of side 32 (ints at 1280)
/// attack it.
/// </summary>
internal static unsafe void setAttack(Position* a)
{
  for (long* q = (long*) ((IntPtr) a + 256); q < (long*) ((IntPtr) a + 2304); q++)
    *q = 0L;
  for (int sq = 34; sq < 154; sq++)
  {
    int p = *((byte*) a + sq);
    if ((p & 48) == 0)
      continue;
    int* n = (int*) ((IntPtr) a + ((p & 16) != 0 ? 256 : 1280));
    int k = p & 15;
    if (k == 1 || k == 7)
    {
      ++n[sq + ((p & 16) != 0 ? -15 : 15)];
      ++n[sq + ((p & 16) != 0 ? -17 : 17)];
      continue;
    }
    int first = k == 2 ? 8 : (k == 3 ? 4 : 0);
    int last = k == 2 ? 16 : (k == 4 || k == 8 ? 4 : 8);
    for (int i = first; i < last; i++)
    {
      int t = sq + dirs[i];
      ++n[t];
      while (k != 2 && k != 6 && k != 9 && *((byte*) a + t) == 0)
        ++n[t += dirs[i]];
    }
  }
}

/// <summary>
/// Nonzero when the other side attacks SorE's king.
/// </summary>
internal static unsafe int inCheck(Position* a, int SorE) => SorE == 16 ? *(int*) ((IntPtr) a + 1280 + 4 * *(int*) ((IntPtr) a + 4356)) : *(int*) ((IntPtr) a + 256 + 4 * *(int*) ((IntPtr) a + 4360));

/// <summary>
/// Adds the step from from to from + dir when the target holds no piece of SorE and no border,
/// under the rules of the piece on from. A pinned piece (pin, Rpin) keeps only its line.
/// </summary>
internal static unsafe void updatePosition(
  Position* a,
  int SorE,
  int* playNum,
  Play* playTop,
  int from,
  int dir,
  int pin,
  int Rpin)
{
  if (pin != 0 && dir != pin && dir != Rpin && dir != 2 * pin && dir != 2 * Rpin)
    return;
  int to = from + dir;
  int p = *((byte*) a + from);
  int c = *((byte*) a + to);
  if (c == 64 || (c & SorE) != 0)
    return;
  switch (p & 15)
  {
    case 1:
      if (dir == 16 || dir == -16)
      {
        if (c != 0)
          return;
      }
      else if (dir == 32 || dir == -32)
      {
        if (c != 0 || *((byte*) a + from + dir / 2) != 0 || from / 16 != (SorE == 16 ? 8 : 3))
          return;
      }
      else if (c == 0 && *((byte*) a + (from & 240 | to & 15)) != 55 - SorE)
        return;
      break;
    case 6:
    case 9:
      if (*(int*) ((IntPtr) a + (SorE == 16 ? 1280 : 256) + 4 * to) != 0)
        return;
      break;
  }
  // A pawn reaching the far row gives one move for each promotion, pr 1 to 4.
  int promote = (p & 15) == 1 && to / 16 == (SorE == 16 ? 2 : 9) ? 1 : 0;
  for (int pr = promote; pr <= promote * 4; pr++)
    assign(playTop + (*playNum)++, from, to, (byte) p, (byte) c, 0, pr, 0);
}

internal static unsafe void generateSlides(
  Position* a,
  int SorE,
  int* playNum,
  Play* playTop,
  int from,
  int dir,
  int pin,
  int Rpin)
{
  if (pin != 0 && dir != pin && dir != Rpin)
    return;
  int to = from;
  do
  {
    to += dir;
    updatePosition(a, SorE, playNum, playTop, from, to - from, 0, 0);
  }
  while (*((byte*) a + to) == 0);
}

/// <summary>
/// The king's single steps, from direction i on.
/// </summary>
internal static unsafe void generateKingPlays(Position* a, int SorE, int* playNum, Play* playTop, uint i)
{
  int king = *(int*) ((IntPtr) a + (SorE == 16 ? 4356 : 4360));
  for (; i < 8U; i++)
    updatePosition(a, SorE, playNum, playTop, king, dirs[i], 0, 0);
}

/// <summary>
/// Plays a move on a: castling moves the rook, en passant takes the pawn beside, a promotion goes
/// through Unmakecp. Returns false when the move leaves SorE's own king attacked.
/// </summary>
internal static unsafe bool makePlay(Position* a, int SorE, Play* play)
{
  int from = *(byte*) play;
  int to = *((byte*) play + 1);
  int p = *((byte*) play + 2);
  int sign = SorE == 16 ? 1 : -1;
  // The other side's pawn that made its double step can no longer be taken en passant.
  for (int sq = 34; sq < 154; sq++)
  {
    if (*((byte*) a + sq) == 55 - SorE)
      *((byte*) a + sq) = (byte) (49 - SorE);
  }
  *(int*) ((IntPtr) a + 4372) += sign * value[*((byte*) play + 3) & 15];
  *((byte*) a + from) = (byte) 0;
  *((byte*) a + to) = (byte) p;
  switch (p & 15)
  {
    case 1:
      if (to - from == 32 || from - to == 32)
        *((byte*) a + to) = (byte) (SorE + 7);
      else if (*((byte*) play + 3) == 0 && ((to - from) & 1) != 0)
      {
        *((byte*) a + (from & 240 | to & 15)) = (byte) 0;
        *(int*) ((IntPtr) a + 4372) += sign * 1000;
      }
      if (*(int*) ((IntPtr) play + 8) != 0)
        Unmakecp(a, SorE, play);
      break;
    case 8:
      *((byte*) a + to) = (byte) (SorE + 4);
      break;
    case 9:
      *((byte*) a + to) = (byte) (SorE + 6);
      if (to - from == 2 || from - to == 2)
      {
        *((byte*) a + (to > from ? (from & 240) + 9 : (from & 240) + 2)) = (byte) 0;
        *((byte*) a + (to + from) / 2) = (byte) (SorE + 4);
      }
      goto case 6;
    case 6:
      *(int*) ((IntPtr) a + (SorE == 16 ? 4356 : 4360)) = to;
      break;
  }
  setAttack(a);
  return inCheck(a, SorE) == 0;
}

/// <summary>
/// Writes SorE's legal moves to playTop and returns how many there are.
/// </summary>
internal static unsafe int legalPlays(Position* a, int SorE, Play* playTop)
{
  int playNum = 0;
  int n = 0;
  int king = *(int*) ((IntPtr) a + (SorE == 16 ? 4356 : 4360));
  int* pins = stackalloc int[256];
  for (int i = 0; i < 8; i++)
  {
    int p = nextPiece(a, king, dirs[i]);
    int q = nextPiece(a, p, dirs[i]);
    int k = *((byte*) a + q) & 15;
    if ((*((byte*) a + p) & SorE) != 0 && (*((byte*) a + q) & (48 - SorE)) != 0 && (k == 5 || k == (i < 4 ? 4 : 3) || i < 4 && k == 8))
      pins[p] = dirs[i];
  }
  for (int from = 34; from < 154; from++)
  {
    if ((*((byte*) a + from) & SorE) != 0)
      generatePlay(a, SorE, &playNum, playTop, from, pins[from], -pins[from]);
  }
  for (int i = 0; i < playNum; i++)
  {
    Position b = *a;
    if (makePlay(&b, SorE, playTop + i))
      playTop[n++] = playTop[i];
  }
  return n;
}

/// <summary>
/// Material, the attack counts, and near the end the strong king driving the lone one to the edge.
/// </summary>
internal static unsafe int evaluate(Position* a, int SorE)
{
  int v = *(int*) ((IntPtr) a + 4372);
  for (int sq = 34; sq < 154; sq++)
    v += 10 * (*(int*) ((IntPtr) a + 256 + 4 * sq) - *(int*) ((IntPtr) a + 1280 + 4 * sq));
  int k16 = *(int*) ((IntPtr) a + 4356);
  int k32 = *(int*) ((IntPtr) a + 4360);
  if (v > 3000)
    v += 100 * (SquareDistance(k32, 85) + SquareDistance(k32, 102) - SquareDistance(k16, k32));
  if (v < -3000)
    v -= 100 * (SquareDistance(k16, 85) + SquareDistance(k16, 102) - SquareDistance(k16, k32));
  return SorE == 16 ? v : -v;
}

/// <summary>
/// Alpha-beta for SorE. line gets the length at int 0 and the moves from int 2 on, the layout of
/// Think's 65572. With mate nonzero only mates score; past depth the other search looks at
/// captures alone.
/// </summary>
internal static unsafe int search(Position* a, Think* t, int SorE, int depth, int alpha, int beta, int ply, int* line, int mate)
{
  *line = 0;
  int check = inCheck(a, SorE);
  if (depth <= 0 && mate != 0 && check == 0)
    return 0;
  Play* plays = stackalloc Play[256];
  int n = legalPlays(a, SorE, plays);
  if (n == 0)
    return check != 0 ? ply - 1000000 : 0;
  if (depth <= 0)
  {
    if (mate != 0)
      return 0;
    alpha = max(alpha, evaluate(a, SorE));
    if (alpha >= beta)
      return alpha;
  }
  Play* killer = (Play*) ((IntPtr) t + 24 + 16 * ply);
  for (int i = 0; i < n; i++)
    *(int*) ((IntPtr) (plays + i) + 12) = equal(plays + i, killer) != 0 ? 99999 : value[*((byte*) (plays + i) + 3) & 15] + (*(int*) ((IntPtr) (plays + i) + 8) == 1 ? 8000 : 0) - (*((byte*) (plays + i) + 2) & 15);
  int* sub = stackalloc int[258];
  for (int i = 0; i < n; i++)
  {
    for (int j = i + 1; j < n; j++)
    {
      if (*(int*) ((IntPtr) (plays + j) + 12) > *(int*) ((IntPtr) (plays + i) + 12))
      {
        Play swap = plays[i];
        plays[i] = plays[j];
        plays[j] = swap;
      }
    }
    if (depth <= 0 && *((byte*) (plays + i) + 3) == 0)
      continue;
    Position b = *a;
    makePlay(&b, SorE, plays + i);
    int score = -search(&b, t, 48 - SorE, depth - 1, -beta, -alpha, ply + 1, sub, mate);
    if (score > alpha)
    {
      alpha = score;
      *line = min(*sub + 1, 64);
      for (int k = 0; k < *line; k++)
        ((Play*) (line + 2))[k] = k == 0 ? plays[i] : ((Play*) (sub + 2))[k - 1];
      if (alpha >= beta)
      {
        *killer = plays[i];
        break;
      }
    }
  }
  return alpha;
}

/// <summary>
/// The computer's move for SorE, kept as the first of Think's line. Returns the line's length,
/// 0 when SorE has no legal move.
/// </summary>
internal static unsafe int thinkPlay(Position* a, Think* t, int SorE, int depth)
{
  ClearKiller(t);
  search(a, t, SorE, depth, -9999999, 9999999, 0, (int*) ((IntPtr) t + 65572), 0);
  return *(int*) ((IntPtr) t + 65572);
}

/// <summary>
/// Side 16 to move: the shortest forced mate in 1, 2 or 3 moves, its line in Think. Returns the
/// number of moves, 0 when there is none.
/// </summary>
internal static unsafe int solveMate(Position* a, Think* t)
{
  for (int n = 1; n <= 3; n++)
  {
    ClearKiller(t);
    if (search(a, t, 16, 2 * n - 1, 0, 1000000, 0, (int*) ((IntPtr) t + 65572), 1) > 0)
      return n;
  }
  return 0;
}
}

/*
 * Runs a Windows Forms window and holds low-level helpers that read and write game records through
 * raw pointers at fixed byte offsets. Board squares are indexed 16 per rank, so a step of ±1
 * changes the file and a step of ±16 changes the rank. generatePlay reads the code at a square and
 * passes offsets, playNum and playTop on to updatePosition, generateSlides and generateKingPlays.
 * Unmakecp writes a code back to a square and shifts a score int at offset 4372 of the same
 * Position. The clear helpers zero one int in each 16-byte record of a table, and the age helpers
 * keep stamps within 14 bits.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Chess;

internal partial class Module1
{
/// <summary>
/// Application.Run blocks in the message loop until the MyForm window closes, and only then is 0
/// returned.
/// </summary>
internal static int main()
{
  Application.Run(new MyForm());
  return 0;
}

/// <summary>
/// STAThread puts the entry thread in a single-threaded apartment, which Windows Forms needs for
/// its windows.
/// </summary>
[STAThread] internal static int Main() => main();

/// <summary>
/// SuppressUnmanagedCodeSecurity skips the runtime's security stack walk on each native call, and
/// SetLastError keeps the Win32 error code for Marshal.GetLastWin32Error.
/// </summary>
[DllImport("winmm.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "PlaySoundW", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int PlaySoundW(char* pszSound, HINSTANCE__* hmod, uint fdwSound);

[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_time64", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe long _time64(long* destTime);

[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fopen_s", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int fopen_s(_iobuf** pFile, sbyte* filename, sbyte* mode);

[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "rand", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
internal static extern int rand();

[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fclose", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int fclose(_iobuf* stream);

[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "srand", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
internal static extern void srand(uint seed);

[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "clock", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
internal static extern int clock();

[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
internal static extern void Sleep(uint dwMilliseconds);

/// <summary>
/// Gives the C time() behaviour by forwarding to the 64-bit _time64; a non-null _Time also receives
/// the value.
/// </summary>
internal static unsafe long time(long* _Time) => _time64(_Time);

internal static int max(int a, int b) => a > b ? a : b;

internal static int min(int a, int b) => a < b ? a : b;

/// <summary>
/// Takes the larger of the file gap (%16) and the rank gap (/16). For example, 149 and 37 have
/// files 5 and 5 and ranks 9 and 2, so the result is 7.
/// </summary>
internal static int SquareDistance(int p1, int p2) => Math.Max(Math.Abs(p1 % 16 - p2 % 16), Math.Abs(p1 / 16 - p2 / 16));

[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool is_null(Play* a) => *(byte*) a == 0 && *((byte*) a + 1) == 0;

/// <summary>
/// Clears only the int at offset 8 (pr in assign) and leaves the bytes that is_null tests as they
/// were.
/// </summary>
internal static unsafe Play* set_null_i(Play* a)
{
  *(int*) ((IntPtr) a + 8) = 0;
  return a;
}

/// <summary>
/// Zeroes every field of the 16-byte record except the int at offset 12 (v in assign), which is set
/// to -9999999 rather than zero; afterwards is_null returns true.
/// </summary>
internal static unsafe Play* set_null(Play* a, int i)
{
  *(int*) ((IntPtr) a + 8) = 0;
  *(int*) ((IntPtr) a + 4) = 0;
  *(sbyte*) ((IntPtr) a + 3) = (sbyte) 0;
  *(sbyte*) ((IntPtr) a + 2) = (sbyte) 0;
  *(sbyte*) ((IntPtr) a + 1) = (sbyte) 0;
  *(sbyte*) a = (sbyte) 0;
  *(int*) ((IntPtr) a + 12) = -9999999;
  return a;
}

/// <summary>
/// Sets the layout that the other Play helpers rely on: f at byte 0, t at byte 1, p at byte 2, c at
/// byte 3, then ints m at 4, pr at 8 and v at 12. f and t are narrowed to one byte, so 149 is
/// stored as sbyte -107 and reads back as 149 through the byte reads elsewhere.
/// </summary>
internal static unsafe Play* assign(Play* a, int f, int t, byte p, byte c, int m, int pr, int v)
{
  *(sbyte*) a = (sbyte) f;
  *(sbyte*) ((IntPtr) a + 1) = (sbyte) t;
  *((byte*) a + 2) = p;
  *((byte*) a + 3) = c;
  *(int*) ((IntPtr) a + 4) = m;
  *(int*) ((IntPtr) a + 8) = pr;
  *(int*) ((IntPtr) a + 12) = v;
  return a;
}

/// <summary>
/// Two records match on f, t, p and pr. Because c, m and v are ignored, the same move stored with
/// different scores still compares equal.
/// </summary>
internal static unsafe int equal(Play* a, Play* other) => *(byte*) a == *(byte*) other && *((byte*) a + 1) == *((byte*) other + 1) && *((byte*) a + 2) == *((byte*) other + 2) && *(int*) ((IntPtr) a + 8) == *(int*) ((IntPtr) other + 8) ? 1 : 0;

/// <summary>
/// The start square itself is never tested, and the loop has no bound, so a nonzero byte must lie
/// along dir from pos.
/// </summary>
internal static unsafe int nextPiece(Position* a, int pos, int dir)
{
  do
  {
    pos += dir;
  }
  while (*((byte*) a + pos) == 0);
  return pos;
}

internal static unsafe Think* ClearKiller(Think* a)
{
  // The first table holds 4096 records of 16 bytes starting at offset 24, and only the int at
  // offset 8 of each record is zeroed; the table ends at 24 + 4096*16 = 65560.
  void* killer = (void*) ((IntPtr) a + 24 + 8);
  uint killers = 4096;
  do
  {
    --killers;
    *(int*) killer = 0;
    killer = (void*) ((IntPtr) killer + 16);
  }
  while (killers > 0U);
  *(int*) ((IntPtr) a + 65572) = 0;
  // After the int at 65572 is zeroed, a second table of 64 records of 16 bytes starts at 65580 and
  // is cleared the same way.
  void* play = (void*) ((IntPtr) a + 65580 + 8);
  uint plays = 64;
  do
  {
    --plays;
    *(int*) play = 0;
    play = (void*) ((IntPtr) play + 16);
  }
  while (plays > 0U);
  return a;
}

internal static unsafe void generateCastling(
  Position* a,
  int SorE,
  int* playNum,
  Play* playTop)
{
  if (SorE == 16)
  {
    // For side 16, the int at 4356 must be 149 or 150 for castling to be tried; any other value
    // adds nothing.
    switch (*(int*) ((IntPtr) a + 4356))
    {
      case 149:
        // From 149 the squares at 148 and 147 must hold 0, the square at 146, three files away,
        // must hold 24, and the ints at 1876, 1872 and 1868 must be 0. Then a step of -2 is passed
        // with zero pin arguments.
        if (*((byte*) a + 148) == 0 && *((byte*) a + 147) == 0 && *((byte*) a + 146) == 24 && *(int*) ((IntPtr) a + 1876) == 0 && *(int*) ((IntPtr) a + 1872) == 0 && *(int*) ((IntPtr) a + 1868) == 0)
        {
          updatePosition(a, 16, playNum, playTop, 149, -2, 0, 0);
          return;
        }
        break;
      case 150:
        if (*((byte*) a + 151) == 0 && *((byte*) a + 152) == 0 && *((byte*) a + 153) == 24 && *(int*) ((IntPtr) a + 1880) == 0 && *(int*) ((IntPtr) a + 1884) == 0 && *(int*) ((IntPtr) a + 1888) == 0)
        {
          updatePosition(a, 16, playNum, playTop, 150, 2, 0, 0);
          return;
        }
        break;
    }
  }
  else
  {
    // Any SorE other than 16 or 32 returns without adding anything.
    if (SorE != 32)
      return;
    switch (*(int*) ((IntPtr) a + 4360))
    {
      case 37:
        // Mirrors side 16 on the 37/38 squares, using the int at 4360 and requiring code 40 in
        // place of 24.
        if (*((byte*) a + 36) == 0 && *((byte*) a + 35) == 0 && *((byte*) a + 34) == 40 && *(int*) ((IntPtr) a + 404) == 0 && *(int*) ((IntPtr) a + 400) == 0 && *(int*) ((IntPtr) a + 396) == 0)
        {
          updatePosition(a, 32, playNum, playTop, 37, -2, 0, 0);
          return;
        }
        break;
      case 38:
        if (*((byte*) a + 39) == 0 && *((byte*) a + 40) == 0 && *((byte*) a + 41) == 40 && *(int*) ((IntPtr) a + 408) == 0 && *(int*) ((IntPtr) a + 412) == 0 && *(int*) ((IntPtr) a + 416) == 0)
        {
          updatePosition(a, 32, playNum, playTop, 38, 2, 0, 0);
          break;
        }
        break;
    }
  }
}

/// <summary>
/// Works like generateCastling but toward the other side: three empty squares are needed and the
/// 24/40 code must sit four files away. For example, from 149 the squares 150 to 152 must be 0, 153
/// must hold 24, and the step is +2.
/// </summary>
internal static unsafe void generateCastling_Reverse(
  Position* a,
  int SorE,
  int* playNum,
  Play* playTop)
{
  if (SorE == 16)
  {
    switch (*(int*) ((IntPtr) a + 4356))
    {
      case 149:
        if (*((byte*) a + 150) == 0 && *((byte*) a + 151) == 0 && *((byte*) a + 152) == 0 && *((byte*) a + 153) == 24 && *(int*) ((IntPtr) a + 1876) == 0 && *(int*) ((IntPtr) a + 1880) == 0 && *(int*) ((IntPtr) a + 1884) == 0)
        {
          updatePosition(a, 16, playNum, playTop, 149, 2, 0, 0);
          return;
        }
        break;
      case 150:
        if (*((byte*) a + 149) == 0 && *((byte*) a + 148) == 0 && *((byte*) a + 147) == 0 && *((byte*) a + 146) == 24 && *(int*) ((IntPtr) a + 1880) == 0 && *(int*) ((IntPtr) a + 1876) == 0 && *(int*) ((IntPtr) a + 1872) == 0)
        {
          updatePosition(a, 16, playNum, playTop, 150, -2, 0, 0);
          return;
        }
        break;
    }
  }
  else
  {
    if (SorE != 32)
      return;
    switch (*(int*) ((IntPtr) a + 4360))
    {
      case 37:
        if (*((byte*) a + 38) == 0 && *((byte*) a + 39) == 0 && *((byte*) a + 40) == 0 && *((byte*) a + 41) == 40 && *(int*) ((IntPtr) a + 404) == 0 && *(int*) ((IntPtr) a + 408) == 0 && *(int*) ((IntPtr) a + 412) == 0)
        {
          updatePosition(a, 32, playNum, playTop, 37, 2, 0, 0);
          return;
        }
        break;
      case 38:
        if (*((byte*) a + 37) == 0 && *((byte*) a + 36) == 0 && *((byte*) a + 35) == 0 && *((byte*) a + 34) == 40 && *(int*) ((IntPtr) a + 408) == 0 && *(int*) ((IntPtr) a + 404) == 0 && *(int*) ((IntPtr) a + 400) == 0)
        {
          updatePosition(a, 32, playNum, playTop, 38, -2, 0, 0);
          break;
        }
        break;
    }
  }
}

internal static unsafe void generatePlay(
  Position* a,
  int SorE,
  int* playNum,
  Play* playTop,
  int from,
  int pin,
  int Rpin)
{
  // Codes 17–25 and 33–41 pair up by a difference of 16 and are handled alike, except 17 and 33,
  // whose offsets have opposite signs. Codes not listed add nothing.
  switch (*((byte*) a + from))
  {
    // The three one-rank steps and the two-rank step all go toward lower indices here and toward
    // higher indices for code 33; whether each step is allowed is left to updatePosition.
    case 17:
      updatePosition(a, SorE, playNum, playTop, from, -16, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, -15, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, -17, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, -32, pin, Rpin);
      break;
    case 33:
      updatePosition(a, SorE, playNum, playTop, from, 16, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, 15, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, 17, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, 32, pin, Rpin);
      break;
    // These eight jumps move two files and one rank, or one file and two ranks, which on the
    // 16-wide indexing is ±14, ±18, ±31 and ±33.
    case 18:
    case 34:
      updatePosition(a, SorE, playNum, playTop, from, 18, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, -18, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, 14, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, -14, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, 31, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, -31, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, 33, pin, Rpin);
      updatePosition(a, SorE, playNum, playTop, from, -33, pin, Rpin);
      break;
    // Diagonal slides along ±15 and ±17.
    case 19:
    case 35:
      generateSlides(a, SorE, playNum, playTop, from, 17, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, -17, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, 15, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, -15, pin, Rpin);
      break;
    // Orthogonal slides along ±1 and ±16.
    case 20:
    case 24:
    case 36:
    case 40:
      generateSlides(a, SorE, playNum, playTop, from, 1, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, -1, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, 16, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, -16, pin, Rpin);
      break;
    // Combines the diagonal and orthogonal slide sets.
    case 21:
    case 37:
      generateSlides(a, SorE, playNum, playTop, from, 17, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, -17, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, 15, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, -15, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, 1, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, -1, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, 16, pin, Rpin);
      generateSlides(a, SorE, playNum, playTop, from, -16, pin, Rpin);
      break;
    // Both castling directions are checked before generateKingPlays adds the ordinary steps.
    case 25:
    case 41:
      generateCastling_Reverse(a, SorE, playNum, playTop);
      generateCastling(a, SorE, playNum, playTop);
      generateKingPlays(a, SorE, playNum, playTop, 0U);
      break;
    case 22:
    case 38:
      generateKingPlays(a, SorE, playNum, playTop, 0U);
      break;
  }
}

internal static unsafe void Unmakecp(Position* a, int SorE, Play* play)
{
  // pr at offset 8 picks the code written to square t (byte 1). Side 16 adds to the score int at
  // 4372 and any other SorE subtracts: for example, pr 1 writes 21 and adds 8000 for side 16, or
  // writes 37 and subtracts 8000 otherwise. pr 0 changes no score, and pr outside 0–4 changes
  // nothing at all.
  switch (*(int*) ((IntPtr) play + 8))
  {
    case 0:
      if (SorE == 16)
      {
        *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 17;
        break;
      }
      *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 33;
      break;
    case 1:
      if (SorE == 16)
      {
        *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 21;
        *(int*) ((IntPtr) a + 4372) += 8000;
        break;
      }
      *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 37;
      *(int*) ((IntPtr) a + 4372) += -8000;
      break;
    case 2:
      if (SorE == 16)
      {
        *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 18;
        *(int*) ((IntPtr) a + 4372) += 2500;
        break;
      }
      *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 34;
      *(int*) ((IntPtr) a + 4372) += -2500;
      break;
    case 3:
      if (SorE == 16)
      {
        *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 20;
        *(int*) ((IntPtr) a + 4372) += 4000;
        break;
      }
      *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 36;
      *(int*) ((IntPtr) a + 4372) += -4000;
      break;
    case 4:
      if (SorE == 16)
      {
        *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 19;
        *(int*) ((IntPtr) a + 4372) += 2500;
        break;
      }
      *((sbyte*) a + *((byte*) play + 1)) = (sbyte) 35;
      *(int*) ((IntPtr) a + 4372) += -2500;
      break;
  }
}

/// <summary>
/// Keeps the low 14 bits of stamp.
/// </summary>
internal static unsafe ulong age(Standard* a, ulong stamp) => stamp & 16383UL;

/// <summary>
/// The modulo is 16383, not the 16384 values that age's 14-bit mask allows, so results run from 0
/// to 16382: 16382 + 1 gives 0, and 16383 is never produced.
/// </summary>
internal static unsafe ulong inc_age(Standard* a, ulong stamp) => (stamp + 1UL) % 16383UL;

internal static unsafe bucket* clear_bucket(bucket* a)
{
  // Clears 16 records of 16 bytes starting at offset 12, zeroing only the int at offset 8 of each
  // record.
  void* slot = (void*) ((IntPtr) a + 12 + 8);
  uint slots = 16U;
  do
  {
    --slots;
    *(int*) slot = 0;
    slot = (void*) ((IntPtr) slot + 16);
  }
  while (slots > 0U);
  return a;
}

internal static unsafe data* clear_data(data* a)
{
  // Uses the same record pattern as clear_bucket, but the records start at offset 4.
  void* slot = (void*) ((IntPtr) a + 4 + 8);
  uint slots = 16U;
  do
  {
    --slots;
    *(int*) slot = 0;
    slot = (void*) ((IntPtr) slot + 16);
  }
  while (slots > 0U);
  return a;
}

/// <summary>
/// Only the ints at offsets 16 and 32 are zeroed; all other bytes keep their values.
/// </summary>
internal static unsafe HashEntry* clear_hashEntry(HashEntry* a)
{
  *(int*) ((IntPtr) a + 16) = 0;
  *(int*) ((IntPtr) a + 32) = 0;
  return a;
}
}

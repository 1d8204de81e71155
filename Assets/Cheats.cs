/// <summary>
/// Holds static cheat switches. CheckUnlockPinCode matches entered digits one at a time against
/// successive 4-bit groups of a stored code and sets UnlockAll once every group has matched in
/// order.
/// </summary>
public class Cheats
{
    public static bool UnlockAll;

    private static int m_UnlockAllPinCode = 357513;
    private static int m_CurUnlockOffset = 16;
    private static int m_FPSTextPinCode = 39030;
    private static int m_CurFPSTextOffset = 12;

    public static bool CheckTimeUp()
    {
        return false;
    }

    public static bool CheckMines()
    {
        return false;
    }

    public static bool CheckPause()
    {
        return false;
    }

    public static bool CheckUnlock()
    {
        return false;
    }

    public static bool CheckRecast()
    {
        return false;
    }

    public static int CheckCatchComplete()
    {
        return 0;
    }

    public static bool SetDailyCatchForNumStars(int numStars, GameScript gameScript)
    {
        return true;
    }

    public static void CheckUnlockPinCode(int digit)
    {
        // Each digit is compared with the group at the current bit offset, which starts at 16 and
        // steps down by 4. A wrong digit puts the offset back to 16.
        if (((m_UnlockAllPinCode >> m_CurUnlockOffset) & 0xf) == digit)
        {
            // got pin code chunk
            if (m_CurUnlockOffset == 0)
            {
                UnlockAll = true;
                // After the final group matches, 20 minus the following 4 puts the offset back at
                // 16, ready for another entry.
                m_CurUnlockOffset = 20;
            }
            m_CurUnlockOffset -= 4;
        }
        else
        {
            m_CurUnlockOffset = 16;
        }

        CheckFPSTextPinCode(digit);
    }

    public static void CheckFPSTextPinCode(int digit)
    {
    }
}

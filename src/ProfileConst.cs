/*
 * Shared profile constants for the energy cap, the energy refresh interval in seconds and the rate
 * refresh time.
 */
using UnityEngine;

public class ProfileConst
{
    public const int MAX_ENERGY = 10;
    public const int ENERGY_REFRESH_SEC = 900;
    public const int RATE_REFRESH_TIME = 1500;
}

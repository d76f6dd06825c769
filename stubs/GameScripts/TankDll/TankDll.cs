// Stand-in for the game's script assembly TankDll (downloaded content, not part of this program):
// the launcher loads it and uses nothing from it.
internal static class TankDll
{
}

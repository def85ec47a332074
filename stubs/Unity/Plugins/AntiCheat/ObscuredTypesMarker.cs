// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes namespace, which the game imports but does not use.
namespace CodeStage.AntiCheat.ObscuredTypes
{
}

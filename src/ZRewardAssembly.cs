// The game's assembly holds reward settings classes (marked ZAttRewardName) and their convertors;
// the reward factory reads reward codes such as "gold-50:100" only from assemblies marked so.
[assembly: FenriNo.AppLogic.Reward.Common.Settings.ZAttRewardAssembly]

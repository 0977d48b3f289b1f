/*
 * Adds a radio group under Config/Environments that lists the shared config's enabled environments
 * and reads and sets the current one by its index.
 */
using FenriNo.AppLogic.Config;
using JalriNor;
using JalriNor.Global.Dhud;

namespace FenriNo.AppLogic.Config.Dhud
{
	public class ZEnvironmentsConfigDhudModule : ZDhudModule
	{
		protected override void DoSetup()
		{
			// IndexOf gives -1 when the current environment is not in the enabled list, and the
			// setter saves only values found in that list.
			menuBuilder.AddRadioGroup("Config/Environments", null, ZEnvironmentsConfig.instance.environments, false, 
				(xContext) => ZEnvironmentsConfig.instance.environments.IndexOf(ZEnvironmentsConfig.instance.currentEnvironment), 
				(xContext, xVal) => ZEnvironmentsConfig.instance.currentEnvironment = ZEnvironmentsConfig.instance.environments[xVal]
			);
		}
	}
}

// Stand-in for the Template.GameLib library's namespace, which SetScenarioVars names in a using line and uses nothing from.
namespace Template.GameLib
{
}

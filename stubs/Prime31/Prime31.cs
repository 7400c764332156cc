// Stand-in for the Prime31 plugins' namespace, which SetScenarioVars names in a using line and uses nothing from.
namespace Prime31
{
}

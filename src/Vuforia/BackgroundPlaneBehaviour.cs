/*
 * Concrete BackgroundPlaneAbstractBehaviour subclass in Vuforia, adding no members.
 */
namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}

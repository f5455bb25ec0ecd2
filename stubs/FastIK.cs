// Stand-in for the FastIK asset (DitzelGames.FastIK): the game only reads the IK chain's Target, so
// it holds that and solves nothing. Not the asset's code.
using UnityEngine;

namespace DitzelGames.FastIK
{
    public class FastIKFabric : MonoBehaviour
    {
        public Transform Target;
    }
}

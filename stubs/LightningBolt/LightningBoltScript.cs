// Stand-in for the lightning bolt renderer effect: holds its start and end objects; Trigger draws nothing.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public GameObject StartObject;
        public GameObject EndObject;

        public void Trigger() { }
    }
}

using UnityEngine;

// The fields of SimpleBullet; the other part (SimpleBullet.cs) gives their defaults in its
// constructor: speed 10, lifeTime 0.5 s, dist 10000.
public partial class SimpleBullet : MonoBehaviour
{
    public float speed;
    public float lifeTime;
    public float dist;
    float spawnTime;
    Transform tr;
}

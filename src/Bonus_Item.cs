using UnityEngine;

// Bonus that turns into a slow-motion zone or a push wave when used.
public class Bonus_Item : MonoBehaviour
{
    public GameObject slow_mo_prefab;
    public GameObject wave_prefab;

    public void Use()
    {
        Instantiate(Random.Range(0, 2) == 0 ? slow_mo_prefab : wave_prefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}

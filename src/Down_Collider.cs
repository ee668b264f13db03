/*
 * Ends the game when an element-tagged collider enters this trigger during play.
 */
using UnityEngine;

public class Down_Collider : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D col) {
        if ( Game_Manager.game_ready && col.CompareTag("element") ) {
            Game_Manager.instance.Game_Over();
        }
    }
}

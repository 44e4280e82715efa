/*
 * Camera type whose behaviour comes entirely from GameCamera<MainCamera>.
 */
using UnityEngine;

public class MainCamera : GameCamera<MainCamera> {

}

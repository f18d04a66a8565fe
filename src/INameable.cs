/*
 * Declares a MonoBehaviour whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class INameable : MonoBehaviour
{
   private void Start()
   {

   }

   private void Update()
   {
   }
}

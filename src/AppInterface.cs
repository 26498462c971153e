/*
 * Offers a static UpdateSpinnerDate entry point that takes a DateTime.
 */
using System;
using UnityEngine;

namespace cyberio {
  public class AppInterface {
    public static void UpdateSpinnerDate (DateTime date) { 
    }
  }
}

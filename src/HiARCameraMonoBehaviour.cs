/*
 * Empty subclass of HiARCamera with no members of its own.
 */
using UnityEngine;

public class HiARCameraMonoBehaviour : HiARCamera
{
    #region Private Properties

    #endregion

    #region Methods

    #endregion
}

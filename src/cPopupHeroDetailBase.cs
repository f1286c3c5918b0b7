/*
 * A PopupRootType subclass that adds no members of its own.
 */
using UnityEngine;

public class cPopupHeroDetailBase : PopupRootType
{
}

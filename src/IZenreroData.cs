/*
 * Contract for data types that expose a single parameterless Format operation.
 */
using UnityEngine;

public interface IZenreroData
{
    void Format();
}

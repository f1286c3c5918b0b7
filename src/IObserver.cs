/*
 * Contract for observers that receive subject updates as one parameter object.
 */
using UnityEngine;

public interface IObserver
{
    void UpdateSubject(cSubjectParam param);
}

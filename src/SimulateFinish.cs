// Called when a hidden (simulated) battle has finished.
public delegate void SimulateFinish();

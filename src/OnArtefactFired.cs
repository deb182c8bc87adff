/// <summary>
/// Called back when an artefact has fired.
/// </summary>
public delegate void OnArtefactFired();

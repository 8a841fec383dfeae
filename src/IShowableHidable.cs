using System;

public interface IHidable {
    void Hide(Action _onHideFinished);
}

/// <summary>
/// Shows and hides with a callback once the transition ends.
/// </summary>
public interface IShowableHidable : IShowable, IHidable {
}

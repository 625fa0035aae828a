using System;
using System.Collections.Generic;

namespace Core.Visualizers.Interfaces
{
    /// <summary>
    /// Creates, lists, shows, hides and refreshes viewer panels, raising VisualizerLoaded and
    /// VisualizerToggled notices.
    /// </summary>
    public interface IVisualizersManager
    {
        /// <summary>
        /// Handlers receive the viewer that has just loaded.
        /// </summary>
        event EventHandler<VisualizerLoadedEventArgs> VisualizerLoaded;

        /// <summary>
        /// Handlers receive the viewer, its dock panel and whether it is now shown.
        /// </summary>
        event EventHandler<VisualizerToggledEventArgs> VisualizerToggled;

        /// <summary>
        /// Visualizer 리스트
        /// </summary>
        List<IVisualizer> Visualizers { get; }

        /// <summary>
        /// 특정 타입의 Visualizer 반환
        /// </summary>
        T Create<T>() where T : IVisualizer;

        /// <summary>
        /// Visualizer 생성
        /// </summary>
        IVisualizer Create(Type visualizerType);

        /// <summary>
        /// 특정 타입의 Visualizer를 Show/Hide 시킴
        /// </summary>
        bool ShowHideVisualizer(Type visualizerType, string module, bool show);

        /// <summary>
        /// Visualizer들 새로고침
        /// </summary>
        void RefreshVisualizers();
    }
}

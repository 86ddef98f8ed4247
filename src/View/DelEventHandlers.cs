using ConfigurationManager.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    /// <summary>
    /// 트리뷰 더블클릭 이벤트 시 발생시키는 deligate
    /// (DragDrop behavior 에서 정의된 이벤트 핸들러. 다른 DragDrop user control 에서 사용될 수 있으니 Util 로 뺀다.)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <param name="u">선택한 트리뷰 Item</param>
    public delegate void DelItemDoubleClick(object sender, MouseButtonEventArgs e, UnitModel u);

    /// <summary>
    /// 트리뷰 IsMouseCaptureWithin = true인 상태에서 마우스 좌표가 트리뷰 밖에 있을 때 발생시키는 deligate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <param name="u">선택한 트리뷰 Item</param>
    public delegate void DelItemDragOut(object sender, MouseEventArgs e, UnitModel u);

    /// <summary>
    /// 트리뷰 아이템 선택이 바뀔때 발생시키는 deligate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <param name="u"></param>
    public delegate void DelSelecteItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e, UnitModel u);
}

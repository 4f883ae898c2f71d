/*
 * Exposes the label editor's view and label settings as bindable properties and writes each change
 * straight into the DevExpress diagram control, the editor's label template or the project
 * settings. The grid step is stored in millimetres and multiplied by
 * Common.Labels.Utils.GetDelta() to size the grid. Each zoom value maps to a fixed scale factor.
 * Setting Angle rotates all diagram items, swaps the stored label width and height on quarter
 * turns, then sets Angle back to zero, so Angle acts as a one-shot command. The width and height
 * setters raise both change events, with PropertyChangedEx also carrying the old and new values.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Diagram.Core.Native;

namespace BSLabelDesigner
{
    public class CommonProperties : Common.INotifyPropertyChangedEx, INotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor; every property reads or writes through these three objects.
        /// </summary>
        private readonly DevExpress.XtraDiagram.DiagramControl m_diagramControl;
        private readonly Common.Project m_project;
        private readonly BSLabelEditorControl m_labelEditorControl;

        /// <summary>
        /// Values are list positions, not degrees; Rotate maps each one to a signed degree count,
        /// e.g. a_90 (4) becomes -90.
        /// </summary>
        [TypeConverter(typeof(Common.Utils.Label2024EnumConverter))]
        public enum AngleEnum
        {
            [Description("0°")] a0 = 0,
            [Description("90°")] a90 = 1,
            [Description("180°")] a180 = 2,
            [Description("270°")] a270 = 3,
            [Description("-90°")] a_90 = 4,
            [Description("-180°")] a_180 = 5,
            [Description("-270°")] a_270 = 6
        }

        /// <summary>
        /// Each value's number is the grid step in millimetres and is used directly as a
        /// multiplier.
        /// </summary>
        [TypeConverter(typeof(Common.Utils.Label2024EnumConverter))]
        public enum GridSizeEnum
        {
            [Description("1")] OneMM = 1,
            [Description("2")] TwoMM = 2,
            [Description("3")] ThreeMM = 3,
            [Description("4")] FourMM = 4,
            [Description("5")] FiveMM = 5,
            [Description("6")] SixMM = 6,
            [Description("7")] SevenMM = 7,
            [Description("8")] EightMM = 8,
            [Description("9")] NineMM = 9,
            [Description("10")] TenMM = 10,
        }

        /// <summary>
        /// Values 0 to 11 are positions; the ZoomFactor setter turns them into factors from 0.25 to
        /// 3 in steps of 0.25.
        /// </summary>
        [TypeConverter(typeof(Common.Utils.Label2024EnumConverter))]
        public enum ZoomFactorEnum
        {
            [Description("25%")] p25 = 0,
            [Description("50%")] p50 = 1,
            [Description("75%")] p75 = 2,
            [Description("100%")] p100 = 3,
            [Description("125%")] p125 = 4,
            [Description("150%")] p150 = 5,
            [Description("175%")] p175 = 6,
            [Description("200%")] p200 = 7,
            [Description("225%")] p225 = 8,
            [Description("250%")] p250 = 9,
            [Description("275%")] p275 = 10,
            [Description("300%")] p300 = 11
        }

        /// <summary>
        /// Holds a0 between edits, because Rotate sets Angle back to a0 after every turn.
        /// </summary>
        private AngleEnum m_angle;

        private GridSizeEnum m_gridSize = GridSizeEnum.OneMM;
        private ZoomFactorEnum m_zoomFactor = ZoomFactorEnum.p100;

        public CommonProperties(BSLabelEditorControl labelEditorControl, Common.Project project)
        {
            m_labelEditorControl = labelEditorControl;
            m_diagramControl = m_labelEditorControl.DiagramControl;
            m_project = project;
            // The grid is applied here directly because the field already holds OneMM, so
            // assigning GridSize would return before touching the control.
            m_diagramControl.OptionsView.GridSize = new System.Drawing.SizeF((int)m_gridSize * Common.Labels.Utils.GetDelta().Width, (int)m_gridSize * Common.Labels.Utils.GetDelta().Height);
            ZoomFactor = ZoomFactorEnum.p100;
        }

        [DisplayName("Показывать сетку")]
        public bool ShowGrid
        {
            get => m_diagramControl.OptionsView.ShowGrid;
            set
            {
                // Reads and writes the control's option with no backing field and raises no change
                // event; an equal value is not written.
                if (m_diagramControl.OptionsView.ShowGrid == value)
                {
                    return;
                }

                m_diagramControl.OptionsView.ShowGrid = value;
            }
        }

        [DisplayName("Показывать линейки")]
        public bool ShowRulers
        {
            get => m_diagramControl.OptionsView.ShowRulers;
            set
            {
                if (m_diagramControl.OptionsView.ShowRulers == value)
                {
                    return;
                }

                m_diagramControl.OptionsView.ShowRulers = value;
            }
        }

        [DisplayName("Размер сетки, мм")]
        [TypeConverter(typeof(Common.Utils.Label2024EnumConverter))]
        public GridSizeEnum GridSize
        {
            get => m_gridSize;
            set
            {
                if (m_gridSize == value)
                {
                    return;
                }

                m_gridSize = value;
                // E.g. ThreeMM makes each grid cell three times GetDelta() in both width and
                // height.
                m_diagramControl.OptionsView.GridSize = new System.Drawing.SizeF((int)m_gridSize * Common.Labels.Utils.GetDelta().Width, (int)m_gridSize * Common.Labels.Utils.GetDelta().Height);
            }
        }

        /// <summary>
        /// Carries the property name with its old and new values; in this class it is raised only
        /// by the LabelWidth and LabelHeight setters.
        /// </summary>
        public event EventHandler<Common.PropertyChangedEx> PropertyChangedEx;

        protected void OnPropertyChangedEx(string name, object before, object after)
        {
            PropertyChangedEx?.Invoke(this, new Common.PropertyChangedEx(name, before, after));
        }

        [DisplayName("Масштаб")]
        [TypeConverter(typeof(Common.Utils.Label2024EnumConverter))]
        public ZoomFactorEnum ZoomFactor
        {
            get => m_zoomFactor;
            set
            {
                if (m_zoomFactor == value)
                {
                    return;
                }

                m_zoomFactor = value;
                switch (m_zoomFactor)
                {
                    case ZoomFactorEnum.p25:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 0.25f);
                        break;
                    case ZoomFactorEnum.p50:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 0.5f);
                        break;
                    case ZoomFactorEnum.p75:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 0.75f);
                        break;
                    case ZoomFactorEnum.p100:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 1f);
                        break;
                    case ZoomFactorEnum.p125:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 1.25f);
                        break;
                    case ZoomFactorEnum.p150:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 1.5f);
                        break;
                    case ZoomFactorEnum.p175:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 1.75f);
                        break;
                    case ZoomFactorEnum.p200:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 2f);
                        break;
                    case ZoomFactorEnum.p225:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 2.25f);
                        break;
                    case ZoomFactorEnum.p250:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 2.5f);
                        break;
                    case ZoomFactorEnum.p275:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 2.75f);
                        break;
                    case ZoomFactorEnum.p300:
                        DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(m_diagramControl, 3f);
                        break;
                }

                // Raised after SetZoom, so listeners see the control already rescaled.
                OnPropertyChanged(nameof(ZoomFactor));
            }
        }

        [DisplayName("Поворот")]
        [TypeConverter(typeof(Common.Utils.Label2024EnumConverter))]
        public AngleEnum Angle
        {
            get => m_angle;
            set
            {
                if (m_angle == value)
                {
                    return;
                }

                // Rotate reads the new value through Angle, so the field must be set first. Rotate
                // then assigns a0, which re-enters this setter, runs a zero-degree pass and raises
                // PropertyChanged for Angle before this call raises it again.
                m_angle = value;
                Rotate();
                OnPropertyChanged(nameof(Angle));
            }
        }

        private void Rotate()
        {
            int angle = 0;
            switch (Angle)
            {
                case AngleEnum.a0:
                    angle = 0;
                    break;
                case AngleEnum.a90:
                    angle = 90;
                    break;
                case AngleEnum.a180:
                    angle = 180;
                    break;
                case AngleEnum.a270:
                    angle = 270;
                    break;
                case AngleEnum.a_90:
                    angle = -90;
                    break;
                case AngleEnum.a_180:
                    angle = -180;
                    break;
                case AngleEnum.a_270:
                    angle = -270;
                    break;
            }

            // The centre is computed over the rotated bounds of every item, using the same negated
            // angle that is passed to RotateItems below.
            var ptCenter = MathHelper.GetRotationCenter(m_diagramControl.Items.Select(z => z.RotatedDiagramBounds()), -angle);

            // The rotation runs inside a selection-preserving action, so the user's selection
            // survives the turn.
            SelectionActions.ExecuteWithSelectionRestore(m_diagramControl,
                transaction =>
                {
                    DiagramControlRotationActions.RotateItems(m_diagramControl, m_diagramControl.Items, -angle, default(DevExpress.Diagram.Core.ItemsActionSource), ptCenter);
                });

            // Only quarter turns swap the label's sides; for 180 or -180 the width and height stay
            // as they are.
            if (angle == 90 || angle == -90 || angle == 270 || angle == -270)
            {
                // Portion templates use the project's main width and height, box templates use the
                // box pair, and any other template uses the pallet pair.
                if (m_labelEditorControl.LabelTemplate.IsPortionTemplate)
                {
                    var w = m_project.ProjectSettings.Width;
                    var h = m_project.ProjectSettings.Height;
                    m_project.ProjectSettings.Width = h;
                    m_project.ProjectSettings.Height = w;
                }
                else if (m_labelEditorControl.LabelTemplate.IsBoxTemplate)
                {
                    var w = m_project.ProjectSettings.BoxLabelWidth;
                    var h = m_project.ProjectSettings.BoxLabelHeight;
                    m_project.ProjectSettings.BoxLabelWidth = h;
                    m_project.ProjectSettings.BoxLabelHeight = w;
                }
                else
                {
                    var w = m_project.ProjectSettings.PalletLabelWidth;
                    var h = m_project.ProjectSettings.PalletLabelHeight;
                    m_project.ProjectSettings.PalletLabelWidth = h;
                    m_project.ProjectSettings.PalletLabelHeight = w;
                }
                // The template's size is the project's size for its kind: shows the turned page.
                m_labelEditorControl.LabelTemplate = m_labelEditorControl.LabelTemplate;
            }
            // Resets the command, so choosing the same angle again will rotate once more instead
            // of being skipped as unchanged.
            Angle = AngleEnum.a0;

        }

        [Category("Размер этикетки")]
        [DisplayName("Ширина этикетки, мм")]
        public int LabelWidth
        {
            // Shows 58 when there is no editor or template yet.
            get => m_labelEditorControl?.LabelTemplate?.Width ?? 58;
            set
            {
                // The old width is captured before writing so PropertyChangedEx can report both
                // values; equal values are not skipped, so both events fire on every assignment.
                var before = m_labelEditorControl.LabelTemplate.Width;
                m_labelEditorControl.LabelTemplate.Width = value;
                OnPropertyChanged(nameof(LabelWidth));
                OnPropertyChangedEx(nameof(LabelWidth), before, value);
            }
        }

        [Category("Размер этикетки")]
        [DisplayName("Высота этикетки, мм")]
        public int LabelHeight
        {
            // Shows 60 when there is no editor or template yet.
            get => m_labelEditorControl?.LabelTemplate?.Height ?? 60;
            set
            {
                var before = m_labelEditorControl.LabelTemplate.Height;
                m_labelEditorControl.LabelTemplate.Height = value;
                OnPropertyChanged(nameof(LabelHeight));
                OnPropertyChangedEx(nameof(LabelHeight), before, value);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised in this class by ZoomFactor, Angle, LabelWidth and LabelHeight; ShowGrid,
        /// ShowRulers and GridSize change without notifying.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace SimplePackingDesktop.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SimplePackingDesktop.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap _144 {
            get {
                object obj = ResourceManager.GetObject("144", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;16&quot; height=&quot;16&quot; viewBox=&quot;0 0 16 16&quot;&gt;
        ///   &lt;g xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;new_24x24&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;rect id=&quot;bounds&quot; opacity=&quot;0&quot; x=&quot;0.00028454708099365234&quot; y=&quot;-9.99997615814209&quot; width=&quot;16&quot; height=&quot;16&quot; fill=&quot;url(#pattern0)&quot; /&gt;
        ///   &lt;path xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;path&quot; fill=&quot;#ffffff&quot; stroke=&quot;none&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;butt&quot; stroke-linejoin= [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage actions_checkcircled {
            get {
                object obj = ResourceManager.GetObject("actions_checkcircled", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap box48 {
            get {
                object obj = ResourceManager.GetObject("box48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cancel48 {
            get {
                object obj = ResourceManager.GetObject("cancel48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;16&quot; height=&quot;16&quot; viewBox=&quot;0 0 16 16&quot;&gt;
        ///   &lt;g xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;new_24x24&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;rect id=&quot;bounds&quot; fill=&quot;#a9a9a9&quot; stroke=&quot;none&quot; stroke-width=&quot;1&quot; stroke-opacity=&quot;1&quot; opacity=&quot;1&quot; x=&quot;0&quot; y=&quot;0&quot; width=&quot;16&quot; height=&quot;16&quot; rx=&quot;1&quot; ry=&quot;1&quot; /&gt;
        ///   &lt;path xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;path&quot; fill=&quot;#0000ff&quot; stroke=&quot;none&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;butt&quot; stroke-linejoin=&quot;miter&quot; stroke-miterlimit=&quot;5&quot; stroke-opacity=&quot;1&quot; paint-order=&quot;stroke fill markers&quot; opacit [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage HSLogo {
            get {
                object obj = ResourceManager.GetObject("HSLogo", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap logo {
            get {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap paint48 {
            get {
                object obj = ResourceManager.GetObject("paint48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap pallet48 {
            get {
                object obj = ResourceManager.GetObject("pallet48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;16&quot; height=&quot;16&quot; viewBox=&quot;0 0 16 16&quot;&gt;
        ///   &lt;g xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;file_controlPause-12px&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;rect id=&quot;bounds&quot; opacity=&quot;0&quot; x=&quot;0&quot; y=&quot;-15.999998092651367&quot; width=&quot;15.999998092651367&quot; height=&quot;15.999998092651367&quot; fill=&quot;url(#pattern0)&quot; /&gt;
        ///   &lt;path xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;path&quot; fill=&quot;#ffffff&quot; stroke=&quot;none&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;butt&quot; stroke-linejoin= [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage pause {
            get {
                object obj = ResourceManager.GetObject("pause", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap pause_32x32 {
            get {
                object obj = ResourceManager.GetObject("pause_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap pause48 {
            get {
                object obj = ResourceManager.GetObject("pause48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap play_32x32 {
            get {
                object obj = ResourceManager.GetObject("play_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;16&quot; height=&quot;16&quot; viewBox=&quot;0 0 16 16&quot;&gt;
        ///   &lt;g xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;new_24x24&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;rect id=&quot;bounds&quot; opacity=&quot;0&quot; x=&quot;0.00028454708099365234&quot; y=&quot;-11.99997615814209&quot; width=&quot;16&quot; height=&quot;16&quot; fill=&quot;url(#pattern0)&quot; /&gt;
        ///   &lt;path xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;path&quot; fill=&quot;#0000ff&quot; stroke=&quot;#a9a9a9&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;round&quot; stroke-linejoin=&quot; [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage print {
            get {
                object obj = ResourceManager.GetObject("print", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap printer48 {
            get {
                object obj = ResourceManager.GetObject("printer48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;16&quot; height=&quot;16&quot; viewBox=&quot;0 0 16 16&quot;&gt;
        ///   &lt;g id=&quot;action_redo_16x16&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;path xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;path&quot; fill=&quot;#000000&quot; stroke=&quot;none&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;butt&quot; stroke-linejoin=&quot;miter&quot; stroke-miterlimit=&quot;5&quot; stroke-opacity=&quot;1&quot; paint-order=&quot;stroke fill markers&quot; opacity=&quot;1&quot; d=&quot;M4.744140625,10.984375C3.560843487,10.984375 4.163352966,10.9 2.98046875,10.9L2.98046875,9.59375C2.98046875,9.59375 6.770770956,9.59375 6.877929688,9.59375C7.5174398 [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage redo {
            get {
                object obj = ResourceManager.GetObject("redo", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap repeate48 {
            get {
                object obj = ResourceManager.GetObject("repeate48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;16&quot; height=&quot;16&quot; viewBox=&quot;0 0 16 16&quot;&gt;
        ///   &lt;g xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;actions_security_16x16&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;rect id=&quot;bounds&quot; fill=&quot;#a9a9a9&quot; stroke=&quot;none&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;butt&quot; stroke-linejoin=&quot;miter&quot; stroke-miterlimit=&quot;5&quot; stroke-opacity=&quot;1&quot; paint-order=&quot;stroke fill markers&quot; opacity=&quot;0&quot; x=&quot;0&quot; y=&quot;0&quot; width=&quot;16&quot; height=&quot;16&quot; rx=&quot;1&quot; ry=&quot;1&quot; /&gt;
        ///   &lt;path xmlns=&quot;http://ww [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage security_security {
            get {
                object obj = ResourceManager.GetObject("security_security", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;32&quot; height=&quot;32&quot; viewBox=&quot;0 0 32 32&quot;&gt;
        ///   &lt;g xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;svgGroup&quot; fill-rule=&quot;evenodd&quot; stroke-linecap=&quot;round&quot; stroke-linejoin=&quot;round&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;path id=&quot;path&quot; fill=&quot;#ffba08&quot; stroke=&quot;#000000&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;round&quot; stroke-linejoin=&quot;round&quot; stroke-miterlimit=&quot;5&quot; stroke-opacity=&quot;1&quot; paint-order=&quot;stroke fill markers&quot; opacity=&quot;0&quot; d=&quot;M1.498,13.502L14.502,0.498L17.498,3.498L4.494,16.502L1.498,13.502M14.5,0.5 [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage security_warningcircled1 {
            get {
                object obj = ResourceManager.GetObject("security_warningcircled1", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;16&quot; height=&quot;17&quot; viewBox=&quot;0 0 16 17&quot;&gt;
        ///   &lt;g xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;new_24x24&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;path id=&quot;path&quot; fill=&quot;#ffba08&quot; stroke=&quot;#000000&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;round&quot; stroke-linejoin=&quot;round&quot; stroke-miterlimit=&quot;5&quot; stroke-opacity=&quot;1&quot; paint-order=&quot;stroke fill markers&quot; opacity=&quot;0&quot; d=&quot;M1.499,13.502L14.502,0.498L17.498,3.498L4.494,16.502L1.499,13.502&quot; /&gt;
        ///   &lt;path xmlns=&quot;http://www.w3.org/ [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage security_warningcircled2 {
            get {
                object obj = ResourceManager.GetObject("security_warningcircled2", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap status48 {
            get {
                object obj = ResourceManager.GetObject("status48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа DevExpress.Utils.Svg.SvgImage, похожий на &lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;
        ///&lt;svg xmlns=&quot;http://www.w3.org/2000/svg&quot; width=&quot;16&quot; height=&quot;16&quot; viewBox=&quot;0 0 16 16&quot;&gt;
        ///   &lt;g id=&quot;action_undo_16x16&quot; opacity=&quot;1&quot;&gt;
        ///   &lt;rect id=&quot;bounds&quot; opacity=&quot;0&quot; x=&quot;-15.999998092651367&quot; y=&quot;-11.99997615814209&quot; width=&quot;16&quot; height=&quot;16&quot; fill=&quot;url(#pattern0)&quot; /&gt;
        ///   &lt;path xmlns=&quot;http://www.w3.org/2000/svg&quot; id=&quot;path&quot; fill=&quot;#0000ff&quot; stroke=&quot;none&quot; stroke-width=&quot;1&quot; stroke-linecap=&quot;butt&quot; stroke-linejoin=&quot;miter&quot; stroke-miterlimit=&quot;5&quot; stroke-opacity=&quot;1&quot; paint-order=&quot;stroke fill markers&quot; opacit [остаток строки не уместился]&quot;;.
        /// </summary>
        internal static DevExpress.Utils.Svg.SvgImage undo {
            get {
                object obj = ResourceManager.GetObject("undo", resourceCulture);
                return ((DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
    }
}

/*
 * Shows one of four built-in news articles on a page. The constructor uses the integer passed in
 * to pick a title, a date label and an HTML body for that article. It writes the title, the date
 * and the screen size into the view model declared in XAML, then gives the HTML to the page's
 * WebView. All article text and image links exist only as string literals here, so a new story
 * means a new case in the switch. The back button handler removes the page from the application's
 * main navigation stack, which only works if the page was pushed there.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.NewsFeed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsDetailsPage : ContentPage
    {
        #region Constructor
        /// <summary>
        /// Oid chooses the article. The values 0, 1, 2 and 3 each set Title, Date and the HTML
        /// body. Any other value, such as -1 or 4, matches no case: Title and Date keep whatever
        /// the view model already held, and the WebView gets a source with no Html assigned.
        /// Callers must pass an index that matches these case labels, not a database key or list
        /// position that could drift from them.
        /// </summary>
        public NewsDetailsPage(int Oid)
        {
            // This call must come first. It builds the elements declared in the XAML half of this
            // partial class, including the viewModel and webView fields used below. Before it runs
            // those fields still hold their default null, so moving any line above it would fail.
            InitializeComponent();

            // MainDisplayInfo reports the physical screen size in pixels, not device-independent
            // units. A 1080×2400 portrait phone gives Width 1080 and Height 2400 whatever its
            // density. This constructor reads the value only once.
            viewModel.Width = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width;
            // Width and Height follow the orientation at the moment the page is built. A page
            // created while the device is in landscape gets the two numbers swapped, for example
            // Width 2400 and Height 1080 on the same phone.
            viewModel.Height = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Height;

            // A single source object serves every case. Each branch only fills in its Html, and
            // the object is attached to the WebView once after the switch. That gives exactly one
            // Source assignment per page, whichever article is chosen.
            HtmlWebViewSource htmlSource = new HtmlWebViewSource();
            // The switch has no default branch, so an unmatched Oid skips every assignment below
            // and goes straight to attaching the still-empty source.
            switch (Oid)
            {
                // Case labels are the only link between a caller's index and an article.
                // Renumbering or reordering them changes which story each caller opens.
                case 0:
                    // Title is a plain string stored on the view model, shown as written, with no
                    // translation or lookup.
                    viewModel.Title = "Map 3D/360 - Khám phá TP.HCM như người bản địa";
                    // Date is ready-made display text with its prefix included, not a DateTime.
                    // Changing its format means editing each case by hand, and the dates cannot be
                    // sorted or compared in code.
                    viewModel.Date = "Ngày 28/12/2023";

                    // In a verbatim @"..." string a doubled quote "" stands for one quote
                    // character, so align=""center"" reaches the WebView as align="center". Every
                    // image uses an absolute remote URL, so pictures appear only with network
                    // access and the text still renders without it. width=""250"" fixes each image
                    // at 250 CSS pixels, whatever Width was stored above.
                    htmlSource.Html = @"<html><body>
                              <p>Bản đồ du lịch tương tác thông minh 3D/360 TPHCM (Map 3D/360) là một công cụ đột phá trong lĩnh vực du lịch, là ứng dụng giúp khách du lịch thực hiện các chuyến tham quan du lịch ảo tới những điểm du lịch nổi tiếng của TPHCM.</p>

<p>Đặc biệt, khi đeo kính VR (thiết bị ứng dụng công nghệ thực tế ảo Virtual Reality) du khách có thể trải nghiệm cảm giác đang có mặt tại điểm đến du lịch thực tế bằng công nghệ 4.0 hiện đại. Hãy để bản đồ HCMC 3D/360 trở thành hướng dẫn viên du lịch biến mọi bước đi của bạn trở thành trải nghiệm đặc biệt dưới góc nhìn của người dân bản địa.</p>

<p><strong>Đặc tính nổi bật của Map 3D/360&nbsp;</strong></p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Map 3D/360 - Khám phá TP.HCM như người bản địa - 1"" width=""250"" src=""https://binhchanh.hochiminhcity.gov.vn/admin/Uploads/X%C3%A3%20L%C3%AA%20Minh%20Xu%C3%A2n/z4390725193155_3c38a0f9eb4dd0ae7c93df024a752749.jpg"" /></p>

<p>Với Map 3D/360, bạn có thể trải nghiệm Thành phố Hồ Chí Minh như một người bản địa thực thụ, có thể đi dạo trên những con phố sôi động, chiêm ngưỡng những công trình kiến trúc cổ kính và thưởng thức những món ăn ngon đặc trưng của thành phố.&nbsp;Hay đơn giản là tìm hiểu về những câu chuyện thú vị của thành phố, từ lịch sử hào hùng đến văn hóa đặc sắc của “hòn ngọc Viễn Đông”.</p>

<p><strong>Lợi ích khi sử dụng Map 3D/360&nbsp;</strong></p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Map 3D/360 - Khám phá TP.HCM như người bản địa - 2"" width=""250"" src=""https://th.bing.com/th/id/R.c0047becf91d0dba764e65087c1f22c9?rik=70HjiVXLttIXEQ&riu=http%3a%2f%2fquantri.tanphu.hochiminhcity.gov.vn%2fUploadImages%2fttvanhoathethao%2f2023_5%2f1.jpg%3fw%3d600&ehk=oWdbFJEMn5IaO8ZyL8qwzFPl04Gf9PD0mOaavHQQDvc%3d&risl=&pid=ImgRaw&r=0"" /></p>
<p>Map 3D/360 hiển thị không gian 3D/360 về các điểm đến du lịch, trung tâm hội nghị và các địa điểm đẹp của Thành phố với hình ảnh và kích thước chính xác, thể hiện màu sắc thực tế, tươi sáng, có chiều sâu, góc nhìn bao quát, rõ ràng, ấn tượng, giúp người dùng đắm chìm vào không gian ảo dưới mọi góc độ đồng thời cảm nhận không khí sống động nơi đây;</p>

<p>Hệ thống văn bản, audio thuyết minh rõ ràng, giúp bạn có thể tiếp cận nguồn thông tin giới thiệu về các điểm đến du lịch trên địa bàn TPHCM một cách chính thống và tin cậy;</p>

<p>Ứng dụng công nghệ xây dựng các sản phẩm tương tác thực tại ảo (VR), các video 360, video tương tác online giúp bạn có thể trải nghiệm các điểm đến trước khi quyết định du lịch đến TPHCM;</p>

<p>Nhờ tính năng thích ứng với các thiết bị đơn giản như máy tính, điện thoại di động, thiết bị màn hình cảm ứng kết nối internet, bạn hoàn toàn có thể truy cập Map 3D/360 mọi lúc mọi nơi;</p>

<p>Ứng dụng này cũng gợi ý những địa điểm đặc sắc, tour tham quan thú vị để bạn có thể lên lịch trình rõ ràng, cụ thể trước, giúp cho chuyến du lịch TPHCM của bạn thêm chỉn chu, chính xác, và tiết kiệm được rất nhiều thời gian.</p>                              
                                </body></html>";

                    // C# does not allow falling through from one non-empty case to the next. Each
                    // branch must end with break, or the build fails.
                    break;

                // Case 1 follows the same pattern, setting title, date and HTML body for the
                // second article.
                case 1:
                    // The title holds a literal period and commas. Plain C# string rules apply,
                    // with no HTML escaping needed, because this text goes to the view model and
                    // not to the WebView.
                    viewModel.Title = "Du lịch TP.HCM tăng trưởng vượt bậc, đạt mức cao nhất trong 5 năm qua";
                    // The date text uses the same prefix and day/month/year order as the other
                    // cases. Keep it consistent when adding articles, because nothing in code
                    // normalises it.
                    viewModel.Date = "Ngày 27/12/2023";

                    // Quote marks inside the article, such as the doubled ""đỉnh"", must stay
                    // doubled. A single plain quote would end the verbatim literal early and break
                    // compilation. Typographic quotes like “ and ” need no escaping.
                    htmlSource.Html = @"<html><body>
                              <p>Trong 6 tháng đầu năm, TP Hồ Chí Minh ghi nhận doanh thu du lịch lớn nhất cả nước, với hơn 80.800 tỷ đồng, tăng mạnh 163% so với cùng kỳ năm 2019. Sự tăng trưởng này tiếp tục trong 6 tháng tiếp theo, đưa tổng doanh thu du lịch năm 2023 lên con số 160.000 tỷ đồng, tăng 22% so với năm trước và 25% so với năm 2019, đây là con số cao nhất trong khoảng thời gian từ 2019 đến 2023.</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Du lịch TP.HCM tăng trưởng vượt bậc, đạt mức cao nhất trong 5 năm qua - 1"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-27/1703642553-1703493060-1672312363-hcm3.jpg"" /></p>

<p class=""img_chu_thich_0407"">Du khách ngồi buýt 2 tầng tham quan khu trung tâm TP.HCM.</p>

<p>Ông Lê Trương Hiền Hòa, Phó Giám đốc Sở Du lịch TP.HCM, nhận định rằng thành công này đến từ ba yếu tố chủ chốt. Đầu tiên là quá trình xây dựng và đa dạng hóa các sản phẩm du lịch sau thời gian dịch bệnh. Cùng với sở du lịch và doanh nghiệp lữ hành, TP HCM đã điều chỉnh và tái định hình các sản phẩm du lịch, tạo ra một loạt các tour độc đáo tại từng quận huyện. Điều này đã mở ra nhiều lựa chọn cho du khách, thúc đẩy chi tiêu vào các hoạt động vui chơi và khám phá.</p>

<p>Yếu tố thứ hai là việc TP.HCM liên kết với các điểm du lịch khác trong cả nước, tạo điều kiện cho các doanh nghiệp bán được nhiều tour hơn, cả vào và ra khỏi thành phố. Yếu tố thứ ba là sự đầu tư nhiều hơn vào kinh tế đêm, khiến chi phí du khách vào ban đêm tại TP.HCM chiếm 70% tổng chi tiêu trong một chuyến đi.</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Du lịch TP.HCM tăng trưởng vượt bậc, đạt mức cao nhất trong 5 năm qua - 2"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-27/1703642712-1664702144-webtc_du-thuy---nuntitled-7-a.jpg"" /></p>

<p class=""img_chu_thich_0407"">Phó Giám đốc Sở Du lịch TPHCM Lê Trương Hiền Hòa chào đón đoàn du khách</p>

<p>Theo ông Hòa, các sự kiện du lịch kết hợp với các sự kiện lễ hội và khuyến mãi trong tháng 12 là một trong những yếu tố chính đưa doanh thu du lịch lên ""đỉnh"". Sự đa dạng về sản phẩm du lịch và sự kiện giúp TP Hồ Chí Minh thu hút một lượng lớn du khách quốc tế trong năm 2023, với ước đạt 5 triệu lượt, tăng 44,3% so với năm trước, chiếm gần 50% lượng khách quốc tế đến cả nước trong 11 tháng vừa qua.</p>

<p>Trong dịp Tết Dương lịch và Tết Âm lịch sắp tới, TP.HCM hy vọng đạt doanh thu khoảng 15.000 tỷ đồng. Năm 2024, với việc mở lại các đường bay và chính sách visa linh hoạt hơn, thành phố kỳ vọng sẽ có mức doanh thu cao hơn.</p>

<p>Đối với TP.HCM, sự tăng trưởng du lịch không chỉ là những con số, mà là một minh chứng cho việc thành phố không ngừng đổi mới và thu hút du khách bằng cách đa dạng hóa sản phẩm du lịch và sự kiện, cùng việc tập trung vào kinh tế đêm và liên kết vùng một cách thông minh.</p>                         
                                </body></html>";

                    // Ends case 1. Without this break the switch would not compile.
                    break;

                // Case 2 selects the third article, which has more paragraphs and images than the
                // others but is handled the same way.
                case 2:
                    // The en dash in the title is an ordinary Unicode character in the C# string
                    // and needs no escaping.
                    viewModel.Title = "Bò bía – món ăn hoài niệm tuổi thơ";
                    // This date text matches case 1 exactly. Duplicate dates are allowed, since
                    // nothing uses Date as a key.
                    viewModel.Date = "Ngày 27/12/2023";

                    // Some img tags in this body carry a width attribute twice. Once the HTML is
                    // parsed, the first one (250) is the width that applies. All three images are
                    // still inside the one literal assigned to htmlSource.Html.
                    htmlSource.Html = @"<html><body>
                              <p>Nỗi nhớ của tôi về Sài Gòn, kỳ lạ thay, thường bắt nguồn từ những món ăn vặt. Ban đầu, cứ ngỡ chỉ là suy nghĩ của riêng mình tôi. Nhưng khi có dịp trò chuyện với nhiều người bạn, tôi ngạc nhiên khi mọi người đều có suy nghĩ tương đồng. Chúng tôi thường gọi đùa với nhau cách thưởng thức ấy là việc “ăn kí ức”. Ngẫm lại thì rất đúng vì người ta không chỉ nhung nhớ một món ăn nào đó bởi hương vị nó mang đến mà còn là do rất nhiều hoài niệm trong tâm trí. Một trong những món ăn vặt gợi nên nhiều hoài niệm nhất trong tôi chính là bò bía.</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Bò bía – món ăn hoài niệm tuổi thơ - 1"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-27/picture-1668608513-1703680699-262-width610height610.jpg"" width=""610"" /></p>

<p>Bò bía vốn là món ăn vặt yêu thích của nhiều người Sài Gòn. Cha tôi, khi còn sinh thời, thường có câu nói vui: “Bò bía là món “đánh bật” mọi lứa tuổi”. Cũng bởi, bất kể là trẻ em hay người già, giới lao động bình dân hay giàu sang quyền quý, đã từng nếm thử một cuốn bò bía, đều không thể cưỡng lại. Thậm chí, đôi khi ăn hết cả đĩa mà lắm lúc vẫn còn thòm thèm, cảm thấy chưa “đã”.</p>

<p>Theo lời bà tôi kể lại, bò bía vốn là món cuốn theo phong cách ẩm thực Triều Châu (Quảng Đông), Trung Quốc du nhập vào Việt Nam. Tên “bò bía"" cũng là từ mượn của tiếng Hoa vùng Phúc Kiến để gọi tên món ăn đặc trưng này. Ở Sài Gòn, bò bía là món ăn vặt giá rẻ, dễ tìm kiếm, dễ ăn nên được nhiều người ưa chuộng. Sau này, có dịp đi nhiều nước, tôi nhận thấy bò bía là thức ăn rất phổ biến trong các nước Đông và Đông Nam Á như Trung Hoa, Đài Loan, Thái Lan…</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Bò bía – món ăn hoài niệm tuổi thơ - 2"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-27/picture-2068855004-1703680699-729-width660height440.jpg"" width=""660"" /></p>

<p>Lúc còn nhỏ, khi nghe người bán hàng rao món bò bía, đứa trẻ ham ăn là tôi cứ thèm thuồng vô kể. Cũng bởi, thịt bò khi đó vốn là thức ăn rất đắt đỏ nên nghe rao bò bía, tôi lai tưởng lầm là cuốn thịt bò. Mãi đến lần đầu khi thưởng thức món bò bía, tôi mới ngỡ ngàng nhận ra phần nhân bên trong chỉ có tôm khô, củ sắn và lạp xưởng. Dẫu đơn sơ là thế nhưng hương vị của bò bia vẫn ngon khó tả, đặc biệt là lúc chấm cuốn bò bía ngập vô tương đen có ít ớt xay hòa cùng hành phi vàng ươm.</p>

<p>Bò bía ở Sài Gòn cũng thường phân biệt thành bò bía ngọt và bò bía mặn. Với món bò bía ngọt, người bán sẽ cuốn bánh tráng với dừa nạo và kẹo mạch nha, rắc thêm chút mè hoặc đậu phộng nữa là xong. Món này tuy gây ấn tượng bởi vị ngon ngọt nhưng ăn mau ngán. Đa số người thưởng thức thường là trẻ con ưa chuộng, chứ hiếm khi thấy thực khách người lớn yêu cầu món này.</p>

<p>Cá nhân tôi dẫu yêu thích hương vị ngọt ngào của món bò bia ngọt nhưng tôi vẫn là “tín đồ” trung thành của món bò bía mặn. Biết tính cháu thích nên bà ngoại tôi thường xuyên chế biến món ăn này tại nhà, để dành cho bọn nhỏ nhâm nhi. Cách chế biến bò bía mặn của bà khá đơn giản. Tuy nhiên, bước đầu tiên phải chuẩn bị một số nguyên liệu như củ đậu (củ sắn), cà rốt, rau sống, trứng, lạp xưởng, tôm khô, đậu phộng, tương đen, tương ớt, bánh tráng để cuốn.</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Bò bía – món ăn hoài niệm tuổi thơ - 3"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-27/picture-1154064975-1703680699-637-width660height825.jpg"" width=""660"" /></p>

<p>Nhà tôi ở vùng ngoại ô Sài Gòn khi đó có trồng một vườn củ sắn và rau sống nên mỗi khi cần chị em tôi lại hân hoan cắp rổ ra vườn tìm hái đủ nguyên liệu cho bà. Như những người nội trợ khác, bà tôi cũng thường tích trữ sẵn một ít đồ khô như mớ ruốc sông, vài quả trứng, mớ đậu phộng… Trong gian bếp đơn sơ, nhìn ra đường phố ồn ào tiếng xe, bà tôi ngồi tỉ mẩn sơ chế từng loại nguyên liệu.</p>

<p>Bà thường bảo: “Làm bò bía không khó nhưng đòi hỏi việc chế biến nhiều loại nguyên liệu, gói ghém chúng lại với nhau cho hài hoà. Người thiếu tính kiên nhẫn sẽ khó lòng hoàn thành món này, các con à”. Chắc đó cũng là lí do khiến bà tôi chế biến các nguyên liệu cực kỳ tỉ mỉ. Thậm chí, có nhiều hôm cuốn xong một đĩa bò bia cho chị em tôi thì lưng áo bà cũng ướt đẫm mồ hôi. Nhiều năm về sau, khi bà đã theo mây trắng về trời, kí ức về món bò bía đầy dư vị yêu thương của bà vẫn mãi trong tâm trí chúng tôi.</p>

<p>Thông thường, bà tôi sẽ xắt sợi củ sắn và cà rốt rồi đem xào, nêm thêm chút muối và tiêu là được. Trứng gà chị tôi sẽ đem tráng rồi nhẹ nhàng cắt thành sợi. Trong lúc đó, bà cũng tranh thủ nướng sơ qua món lạp xưởng rồi cắt thành lát mỏng. Sau khi chế biến xong, bà sẽ đem mỗi thứ một ít cuộn lại với bánh tráng thành những cuốn nhỏ lớn hơn ngón tay cái một chút, dài cỡ 8-10 phân là được. Theo bà tôi, món bò bía mặn muốn ngon thì phải hội tụ nhiều yếu tố. Củ sắn phải vừa chín tới, thấm đều gia vị. Các nguyên liệu phải được sắp xếp theo trình tự nhất định, để người ăn cảm nhận được tất cả hương vị trong một lần nhai. Ngoài ra, cuốn bò bía phải thật tròn trịa, đều đặn ở hai góc bẻ.</p>

<p>Chị tôi sẽ nhanh tay trộn tương đỏ, tương đen với đậu phộng giã nhỏ tạo thành một hỗn hợp nước chấm đặc sệt, thơm ngon. Sau khi hoàn thành món nước chấm, chị em tôi cứ thế cho từng cuốn bò bía chấm tương đậu phộng đưa vào miệng mà nhai, rồi hít hà xuýt xoa, cảm nhận từng vị mặn, ngọt, bùi, béo, cay, thơm, ngon của các nguyên liệu hoà quyện với nhau. Những trưa hè oi ả, ngồi cạnh nhau bên góc nhà cũ, chị em tôi ngồi nhấm nháp món ăn quen thuộc, thấy lòng ấm áp đến vô bờ.</p>

<p>Thi thoảng, đôi lần quay trở về Sài Gòn, tôi hay dừng chân ghé ngang một quán bò bía ven đường, gọi thử vài cuốn, để ngồi nhấm nháp ăn thử món ăn hoài niệm của tuổi thơ. Rồi thẫn thờ, bùi ngùi nhớ lại những khoảnh khắc đã qua, tự dưng thấy sao khoé mắt mình lại cay cay, ươn ướt vị nhớ thương.</p>                    
                                </body></html>";

                    // Ends case 2 so control leaves the switch with this HTML still held in
                    // htmlSource.
                    break;

                // Case 3 is the last article. A new article would get the next label, 4, and its
                // caller must pass that number.
                case 3:
                    // The question mark and hyphen in the title are plain characters. Only the
                    // HTML body below needs doubled quotes.
                    viewModel.Title = "Đi đâu ăn ngon ở TP.HCM? Gọi ngay Tổng đài 1022-nhánh số 8";
                    // Date text in the same format as the other cases, set directly on the view
                    // model.
                    viewModel.Date = "Ngày 26/12/2023";

                    // The longest body here. HTML entities such as &nbsp; pass through the C#
                    // literal unchanged and are decoded by the WebView, not by C#. Any change to
                    // this text needs a rebuild, because it is compiled into the page.
                    htmlSource.Html = @"<html><body>
                              <p>Thành phố Hồ Chí Minh (TP.HCM) là một điểm đến hấp dẫn trong mắt du khách trong nước và quốc tế. Suốt nhiều năm qua, bên cạnh các điểm tham quan chứa đựng bề dày văn hóa-lịch sử hấp dẫn thì hoạt động ẩm thực tại thành phố hơn 300 năm tuổi cũng đã kịp để lại dấu ấn sâu đậm trong trái tim những du khách phương xa.</p>

<p>Mang hương vị giao hòa của cả ba miền đất nước, các món ăn được bày bán trên khắp nẻo đường TP.HCM đã trở thành yếu tố quan trọng giúp truyền bá văn hóa, phong tục tập quán của người Việt đến các quốc gia trên thế giới thông qua những vị khách quốc tế.</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Đi đâu ăn ngon ở TP.HCM? Gọi ngay Tổng đài 1022-nhánh số 8 - 1"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-26/1703582465-6-mon-ngon-van-nguoi-me-o-cho-hoa-ho-thi-ky-1616062108-1.jpg"" /></p>

<p class=""img_chu_thich_0407"">TP.HCM có vô số&nbsp;góc phố bày bán nhiều món ngon hấp dẫn du khách.</p>

<p>Dạo một vòng quanh thành phố, những du khách lần đầu đến đây ắt hẳn không khỏi choáng ngợp trước sự đa dạng món ngon trên tấm bản đồ ẩm thực đường phố TP.HCM. Sống động, đầy hương sắc như chính bản thân thành phố, từ các quán ăn bình dân cho đến những nhà hàng sang trọng đều mang trong mình câu chuyện của một nền ẩm thực giao thoa văn hóa, được kể qua các món ăn có xuất xứ từ miền Bắc, miền Trung, vùng Đông Nam Bộ hay đồng bằng sông Cửu Long trù phú.</p>

<p>Đặc biệt, một vài món ngon trong số đó lại mang đậm chỉ dấu lịch sử của những năm tháng thăng trầm, thể hiện khôn khéo cách tiếp chạm của cư dân thành phố với văn hóa ẩm thực thế giới mà bánh mì, cà phê sữa đá, cơm tấm sườn bì chả, phá lấu và cà ri chính là những đại diện tiêu biểu.</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Đi đâu ăn ngon ở TP.HCM? Gọi ngay Tổng đài 1022-nhánh số 8 - 2"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-26/1703582883-1703153667-g411.jpg"" /></p>

<p class=""img_chu_thich_0407"">Bánh mì, cà phê sữa đá là 2 trong số các món ăn tiêu biểu của ẩm thực TP.HCM.</p>

<p>Nếu thích khám phá hương vị bình dân, du khách có thể tìm đến khu Chợ Lớn ở quận 6 với các món ăn mang dấu ấn của cộng đồng người Việt gốc Hoa. Nếu thích thưởng thức hải sản, du khách hãy ghé thăm phố ẩm thực Vĩnh Khánh ở quận 4, nơi bày bán đủ loại món ngon được chế biến từ nguồn thủy hải sản phong phú từ các tỉnh miền Tây hay duyên hải miền Trung.</p>

<p>Nếu muốn nếm thử vị ngon của xiên que, của những món ăn vặt được giới trẻ yêu thích thì phố ẩm thực Nguyễn Thượng Hiền hay khu chợ Bàn Cờ ở quận 3, phố ẩm thực Hồ Thị Kỷ ở quận 10, phố ẩm thực Phan Xích Long ở quận Phú Nhuận là những địa điểm mà du khách không nên bỏ qua.</p>

<p>Nhưng nếu muốn tận hưởng những bữa tiệc buffet thịnh soạn, hoặc ẩm thực fine dining sang trọng, du khách có thể tìm đến các nhà hàng-khách sạn đẳng cấp tọa lạc tại khu trung tâm TP.HCM.</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Đi đâu ăn ngon ở TP.HCM? Gọi ngay Tổng đài 1022-nhánh số 8 - 3"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-26/1703582948-photo-3-17031558897871948439750.jpg"" /></p>

<p class=""img_chu_thich_0407"">Giữa lòng thành phố nhộn nhịp có nhiều quán&nbsp;ăn, nhà hàng đáp ứng đa dạng nhu cầu ăn uống của du khách.</p>

<p>Giữa “ma trận” ẩm thực, cái khó của du khách là chọn cho mình một địa chỉ ăn uống hợp “gu”. Nếu bạn đang băn khoăn nên đi ăn gì, quán nào ngon... thì đừng ngần ngại gọi ngay đến Tổng đài 1022-nhánh số 8.</p>

<p>Tổng đài 1022-nhánh số 8 là kênh thông tin và hỗ trợ khách du lịch uy tín của TP.HCM, hoạt động trong khung giờ từ 7h30-20h30 các ngày trong tuần (kể cả cuối tuần và ngày lễ, Tết), với số lượng 5 tổng đài viên mỗi phiên trực. Khi liên hệ với Tổng đài 1022-nhánh số 8, bạn sẽ được giải đáp tất tần tật những vấn đề liên quan đến câu chuyện ăn uống tại TP.HCM. Không những thế, bạn còn được các tổng đài viên tư vấn về các chương trình khuyến mãi hấp dẫn đang diễn ra tại các nhà hàng, quán ăn trong thành phố.</p>

<p align=""center""><img class=""img-fluid minus-margin-m"" alt=""Đi đâu ăn ngon ở TP.HCM? Gọi ngay Tổng đài 1022-nhánh số 8 - 4"" width=""250"" src=""https://cdn.tcdulichtphcm.vn/upload/4-2023/images/2023-12-26/1703583040-1703492830-1672312251-2020_10_27______b2a32b413fd004b35c16b7b462bdf510.jpg"" /></p>

<p class=""img_chu_thich_0407"">Nếu có thắc mắc về chuyện ăn uống ở TP.HCM, bạn hãy liên hệ với Tổng đài 1022-nhánh số 8 để được giải đáp.</p>

<p>Mặt khác, khi không may va chạm với những tình huống oái oăm như bị chèo kéo hàng rong, bị “chặt chém” giá cả, bạn có thể để lại ý kiến phản ánh với các tổng đài viên. Lúc này, bạn sẽ được hướng dẫn cách kết nối với các cơ quan chức năng có thẩm quyền để xử lý.</p>

<p>Thao tác liên hệ Tổng đài 1022-nhánh số 8 vô cùng đơn giản. Bạn chỉ cần bấm số 1022 rồi bấm tiếp nhánh số 8 để gặp tổng đài viên; riêng trường hợp gọi liên tỉnh hoặc từ mạng di động, bạn cần bấm mã vùng TP.HCM là 028 rồi tiếp tục bấm số 1022 và nhánh phụ số 8. Nếu liên hệ với Tổng đài ngoài khung giờ làm việc, hoặc khi ấy các tổng đài viên đều đang bận, thì hệ thống sẽ tự động kích hoạt tính năng ghi âm và lưu lại trong hộp thư thoại, sau đó sẽ chuyển đến các tổng đài viên trong ca làm việc tiếp theo.</p>

<p>Với tất cả sự hỗ trợ tuyệt vời từ Tổng đài 1022-nhánh số 8, hành trình khám phá ẩm thực TP.HCM của bạn sẽ ngập tràn những trải nghiệm thú vị. Nếu đang loay hoay với câu hỏi đi đâu ăn ngon ở TP.HCM, hãy gọi ngay đến Tổng đài 1022-nhánh số 8 để được giải đáp.</p>                
                                </body></html>";

                    // Ends the final case. Execution then leaves the switch and assigns the filled
                    // (or, for an unmatched Oid, empty) source to the WebView.
                    break;

            }

            // Hiển thị nội dung trong WebView
            webView.Source = htmlSource;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The XAML wires this handler to the back button by name, so renaming the method means
        /// renaming it in the XAML too. It ignores both sender and the event arguments.
        /// </summary>
        void BackButton_Clicked(object sender, System.EventArgs e)
        {
            // The pop goes through Application.Current.MainPage's Navigation, not this page's own
            // Navigation. It therefore removes the top page of the main stack, which is this page
            // only if it was pushed onto that stack. The returned task is not awaited, so the
            // handler returns at once while the pop finishes asynchronously.
            Application.Current.MainPage.Navigation.PopAsync();
        }
        #endregion
    }
}

namespace Elrevex 
{
    using System = global::System;

	public partial class Client
	{

        #pragma warning disable 8073

        /// <summary>
        /// Retrieves visitor information. The query searches on text within the Visitor Name and Badge ID fields. Optionally, the query acan be filtered and sorted on other Visitor fields. Ideally, the filter string must match a single visitor; otherwise an error message is returned. Every time this endpoint is accessed an entry pertaining to the login and the access of the endpoint is logged.
        /// </summary>
        /// <param name="auto_load_badge">Specify whether badge details should be automatically loaded for visitors who have badges.</param>
        /// <param name="auto_load_multimedia_object">Specify whether image/signature multimedia objects details should be automatically loaded for visitors who have those objects.</param>
        /// <param name="auto_load_access_level">Specify whether access level details should be automatically loaded for a visitor who has access levels. One or more access levels results in the visitor's entire hierarchy being loaded.</param>
        /// <param name="auto_load_reader">Specify whether reader details should be automatically loaded for a visitor who has access to a reader.</param>
        /// <param name="auto_load_timezone">Specify whether timezone details should be automatically loaded for a visitor who has access to a timezone.</param>
        /// <param name="auto_load_timezone_interval">Specify whether timezone interval information should be automatically loaded for a visitor who has access to a timezone.</param>
        /// <param name="visitor_filter">The name of the visitor as shown in the visitor details in OnGuard on the Basic tab.</param>
        /// <param name="badge_filter">The complete or partial badge ID. Search is not case-sensitive.</param>
        /// <param name="has_badges">Specify whether to only return visitors who have badges.</param>
        /// <param name="has_photo">Specify whether to only return visitors who have a photo.</param>
        /// <param name="has_signature">Specify whether to only return visitors who have a signature image.</param>
        /// <param name="has_any_directory_account">Specify whether to only return visitors who have Windows credentials.</param>
        /// <param name="access_level_filter">The name of the direct access control or elevator access level (partial shaming can be used) that you search.</param>
        /// <param name="access_level_list">The access levels by name that you search (ex: x, y, and z are comma delimited). Delimiting parameter can be changed by applying the delimiting parameter.</param>
        /// <param name="access_level_search_type">Specifies how to search the access levels by name :  : ALL - visitor qualification must include every access level in the list. : ANY - visitor qualification must include at least one access level in the list.</param>
        /// <param name="reader_filter">The name of the device (can be set in the address bar users tool) for the readers by name (that you search (partial naming can be used).</param>
        /// <param name="reader_name_list">Name of the device (can be set in the address bar users tool) for the readers by name (that you search (ex: x, y, and z are comma delimited). Delimiting parameter can be changed by applying the delimiting parameter.</param>
        /// <param name="reader_name_list_search_type">Specifies how to search the readers by name :  : ALL - visitor qualification must include every device in the list. : ANY - visitor qualification must include at least one device in the list.</param>
        /// <param name="timezone_name_list">The name of the timezone by name that you search. Delimiting parameter can set by using delimiting parameters.</param>
        /// <param name="timezone_name_list_search_type">Specifies how to search the timezones by name : ALL - visitor qualification must include every timezone in the list. : ANY - visitor qualification must include at least one timezone in the list.</param>
        /// <param name="page_number">The displayed page number of search results.</param>
        /// <param name="page_size">The maximum number of results you want to appear on a page at any one time. This page size impacts the total number of pages.</param>
        /// <param name="order_by">The field name and sort order used for the returned results. The ASC and DESC keywords are optional. The default order is Attribute1 Asc,Attribut2 Desc, …. Default ordering is AscingDescending on the first column, followed by AscendingDescending on the second column, and so forth.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<PagedInstances> GetVisitorSearchAsync(bool? auto_load_badge, bool? auto_load_multimedia_object, bool? auto_load_access_level, bool? auto_load_reader, bool? auto_load_timezone, bool? auto_load_timezone_interval, string visitor_filter, string badge_filter, bool? has_badges, bool? has_photo, bool? has_signature, bool? has_any_directory_account, string access_level_filter, string access_level_list, Access_level_search_type2? access_level_search_type, string reader_filter, string reader_name_list, Reader_name_list_search_type2? reader_name_list_search_type, string timezone_name_list, Timezone_name_list_search_type2? timezone_name_list_search_type, int? page_number, int? page_size, string order_by, string version, bool? queue)
        {
            // Forwards with CancellationToken.None, so this overload cannot be cancelled.
            return GetVisitorSearchAsync(auto_load_badge, auto_load_multimedia_object, auto_load_access_level, auto_load_reader, auto_load_timezone, auto_load_timezone_interval, visitor_filter, badge_filter, has_badges, has_photo, has_signature, has_any_directory_account, access_level_filter, access_level_list, access_level_search_type, reader_filter, reader_name_list, reader_name_list_search_type, timezone_name_list, timezone_name_list_search_type, page_number, page_size, order_by, version, queue, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Retrieves visitor information. The query searches on text within the Visitor Name and Badge ID fields. Optionally, the query acan be filtered and sorted on other Visitor fields. Ideally, the filter string must match a single visitor; otherwise an error message is returned. Every time this endpoint is accessed an entry pertaining to the login and the access of the endpoint is logged.
        /// </summary>
        /// <param name="auto_load_badge">Specify whether badge details should be automatically loaded for visitors who have badges.</param>
        /// <param name="auto_load_multimedia_object">Specify whether image/signature multimedia objects details should be automatically loaded for visitors who have those objects.</param>
        /// <param name="auto_load_access_level">Specify whether access level details should be automatically loaded for a visitor who has access levels. One or more access levels results in the visitor's entire hierarchy being loaded.</param>
        /// <param name="auto_load_reader">Specify whether reader details should be automatically loaded for a visitor who has access to a reader.</param>
        /// <param name="auto_load_timezone">Specify whether timezone details should be automatically loaded for a visitor who has access to a timezone.</param>
        /// <param name="auto_load_timezone_interval">Specify whether timezone interval information should be automatically loaded for a visitor who has access to a timezone.</param>
        /// <param name="visitor_filter">The name of the visitor as shown in the visitor details in OnGuard on the Basic tab.</param>
        /// <param name="badge_filter">The complete or partial badge ID. Search is not case-sensitive.</param>
        /// <param name="has_badges">Specify whether to only return visitors who have badges.</param>
        /// <param name="has_photo">Specify whether to only return visitors who have a photo.</param>
        /// <param name="has_signature">Specify whether to only return visitors who have a signature image.</param>
        /// <param name="has_any_directory_account">Specify whether to only return visitors who have Windows credentials.</param>
        /// <param name="access_level_filter">The name of the direct access control or elevator access level (partial shaming can be used) that you search.</param>
        /// <param name="access_level_list">The access levels by name that you search (ex: x, y, and z are comma delimited). Delimiting parameter can be changed by applying the delimiting parameter.</param>
        /// <param name="access_level_search_type">Specifies how to search the access levels by name :  : ALL - visitor qualification must include every access level in the list. : ANY - visitor qualification must include at least one access level in the list.</param>
        /// <param name="reader_filter">The name of the device (can be set in the address bar users tool) for the readers by name (that you search (partial naming can be used).</param>
        /// <param name="reader_name_list">Name of the device (can be set in the address bar users tool) for the readers by name (that you search (ex: x, y, and z are comma delimited). Delimiting parameter can be changed by applying the delimiting parameter.</param>
        /// <param name="reader_name_list_search_type">Specifies how to search the readers by name :  : ALL - visitor qualification must include every device in the list. : ANY - visitor qualification must include at least one device in the list.</param>
        /// <param name="timezone_name_list">The name of the timezone by name that you search. Delimiting parameter can set by using delimiting parameters.</param>
        /// <param name="timezone_name_list_search_type">Specifies how to search the timezones by name : ALL - visitor qualification must include every timezone in the list. : ANY - visitor qualification must include at least one timezone in the list.</param>
        /// <param name="page_number">The displayed page number of search results.</param>
        /// <param name="page_size">The maximum number of results you want to appear on a page at any one time. This page size impacts the total number of pages.</param>
        /// <param name="order_by">The field name and sort order used for the returned results. The ASC and DESC keywords are optional. The default order is Attribute1 Asc,Attribut2 Desc, …. Default ordering is AscingDescending on the first column, followed by AscendingDescending on the second column, and so forth.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<PagedInstances> GetVisitorSearchAsync(bool? auto_load_badge, bool? auto_load_multimedia_object, bool? auto_load_access_level, bool? auto_load_reader, bool? auto_load_timezone, bool? auto_load_timezone_interval, string visitor_filter, string badge_filter, bool? has_badges, bool? has_photo, bool? has_signature, bool? has_any_directory_account, string access_level_filter, string access_level_list, Access_level_search_type2? access_level_search_type, string reader_filter, string reader_name_list, Reader_name_list_search_type2? reader_name_list_search_type, string timezone_name_list, Timezone_name_list_search_type2? timezone_name_list_search_type, int? page_number, int? page_size, string order_by, string version, bool? queue, System.Threading.CancellationToken cancellationToken)
        {
            // Version is the only required argument of this search; every filter may be null and
            // is then left out of the query entirely.
            if (version == null)
                throw new System.ArgumentNullException("version");
            
            var urlBuilder_ = new System.Text.StringBuilder();
            // A trailing '/' on BaseUrl is trimmed so the path does not get a double slash. A null
            // BaseUrl leaves a relative path, which the Uri below accepts as relative.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/visitors?");
            // Each nullable argument is sent only when it has a value, so null means "not
            // specified" rather than false. Names and values are escaped, and the invariant
            // culture keeps number and boolean text the same on every machine.
            if (auto_load_badge != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("auto_load_badge") + "=").Append(System.Uri.EscapeDataString(ConvertToString(auto_load_badge, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (auto_load_multimedia_object != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("auto_load_multimedia_object") + "=").Append(System.Uri.EscapeDataString(ConvertToString(auto_load_multimedia_object, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (auto_load_access_level != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("auto_load_access_level") + "=").Append(System.Uri.EscapeDataString(ConvertToString(auto_load_access_level, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (auto_load_reader != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("auto_load_reader") + "=").Append(System.Uri.EscapeDataString(ConvertToString(auto_load_reader, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (auto_load_timezone != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("auto_load_timezone") + "=").Append(System.Uri.EscapeDataString(ConvertToString(auto_load_timezone, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (auto_load_timezone_interval != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("auto_load_timezone_interval") + "=").Append(System.Uri.EscapeDataString(ConvertToString(auto_load_timezone_interval, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (visitor_filter != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("visitor_filter") + "=").Append(System.Uri.EscapeDataString(ConvertToString(visitor_filter, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (badge_filter != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("badge_filter") + "=").Append(System.Uri.EscapeDataString(ConvertToString(badge_filter, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (has_badges != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("has_badges") + "=").Append(System.Uri.EscapeDataString(ConvertToString(has_badges, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (has_photo != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("has_photo") + "=").Append(System.Uri.EscapeDataString(ConvertToString(has_photo, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (has_signature != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("has_signature") + "=").Append(System.Uri.EscapeDataString(ConvertToString(has_signature, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (has_any_directory_account != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("has_any_directory_account") + "=").Append(System.Uri.EscapeDataString(ConvertToString(has_any_directory_account, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (access_level_filter != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("access_level_filter") + "=").Append(System.Uri.EscapeDataString(ConvertToString(access_level_filter, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // The list is sent as one escaped value; its delimiters, such as commas, are not split
            // on this side.
            if (access_level_list != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("access_level_list") + "=").Append(System.Uri.EscapeDataString(ConvertToString(access_level_list, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (access_level_search_type != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("access_level_search_type") + "=").Append(System.Uri.EscapeDataString(ConvertToString(access_level_search_type, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (reader_filter != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("reader_filter") + "=").Append(System.Uri.EscapeDataString(ConvertToString(reader_filter, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (reader_name_list != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("reader_name_list") + "=").Append(System.Uri.EscapeDataString(ConvertToString(reader_name_list, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (reader_name_list_search_type != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("reader_name_list_search_type") + "=").Append(System.Uri.EscapeDataString(ConvertToString(reader_name_list_search_type, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (timezone_name_list != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("timezone_name_list") + "=").Append(System.Uri.EscapeDataString(ConvertToString(timezone_name_list, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (timezone_name_list_search_type != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("timezone_name_list_search_type") + "=").Append(System.Uri.EscapeDataString(ConvertToString(timezone_name_list_search_type, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Null page values are not sent, leaving the page number and size to the server.
            if (page_number != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("page_number") + "=").Append(System.Uri.EscapeDataString(ConvertToString(page_number, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (page_size != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("page_size") + "=").Append(System.Uri.EscapeDataString(ConvertToString(page_size, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Order_by is escaped as a whole, so spaces and commas in "Name Asc, Id Desc" reach
            // the server encoded.
            if (order_by != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("order_by") + "=").Append(System.Uri.EscapeDataString(ConvertToString(order_by, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Version is appended unconditionally because it was checked for null above.
            urlBuilder_.Append(System.Uri.EscapeDataString("version") + "=").Append(System.Uri.EscapeDataString(ConvertToString(version, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            if (queue != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("queue") + "=").Append(System.Uri.EscapeDataString(ConvertToString(queue, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Every parameter appended above ends with '&', and the path ends with '?', so
            // dropping the last character removes either the trailing '&' or, if nothing followed,
            // the '?'. Here version is always appended, so the cut always removes an '&'. Example:
            // ".../visitors?page_size=50&version=1&" becomes
            // ".../visitors?page_size=50&version=1".
            urlBuilder_.Length--;

            var client_ = _httpClient;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                request_.Method = new System.Net.Http.HttpMethod("GET");
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                var url_ = urlBuilder_.ToString();
                // RelativeOrAbsolute lets the request work with or without a BaseUrl.
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                // PrepareRequest runs after the method, headers and URI are set, so it sees the
                // final request.
                PrepareRequest(client_, request_, url_);

                // ResponseHeadersRead returns once the headers arrive, so the body is still unread
                // here and is read later inside the try. The finally block disposes the response
                // on every path, including the throws for 202 and other statuses.
                var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Content headers are merged over the response headers, so for a key present
                    // in both sets the content header's value is the one kept in the dictionary.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, _ => _.Key, _ => _.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    // The numeric status is compared as text, so 200 matches only the exact code
                    // and not the range.
                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == "200")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<PagedInstances>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "202")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<NewQueuedTask>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<NewQueuedTask>("Queued task", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Error>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<Error>("Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                }
                finally
                {
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves log events. Although optional, it is strongly recommended that the caller apply filters to the query.
        /// </summary>
        /// <param name="filter">Use to filter the returned results, e.g. EventTimestampUTC&gt;='2-17-2022 13:05:08'</param>
        /// <param name="page_number">The displayed page number of search results.</param>
        /// <param name="page_size">The maximum number of results you want to appear on a page at any one time. This page size impacts the total number of pages.</param>
        /// <param name="order_by">The field name and sort order used for the returned results. The ASC and DESC keywords are optional. The default order is Attribute1 Asc, Attribut2 Desc, …. Default ordering is Ascending/Descending on the first column, followed by Ascending/Descending on the second column, and so forth.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<GetLoggedEvents> GetLoggedEventsAsync(string filter, int? page_number, int? page_size, string order_by, string version, bool? queue)
        {
            // Forwards with no cancellation.
            return GetLoggedEventsAsync(filter, page_number, page_size, order_by, version, queue, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Retrieves log events. Although optional, it is strongly recommended that the caller apply filters to the query.
        /// </summary>
        /// <param name="filter">Use to filter the returned results, e.g. EventTimestampUTC&gt;='2-17-2022 13:05:08'</param>
        /// <param name="page_number">The displayed page number of search results.</param>
        /// <param name="page_size">The maximum number of results you want to appear on a page at any one time. This page size impacts the total number of pages.</param>
        /// <param name="order_by">The field name and sort order used for the returned results. The ASC and DESC keywords are optional. The default order is Attribute1 Asc, Attribut2 Desc, …. Default ordering is Ascending/Descending on the first column, followed by Ascending/Descending on the second column, and so forth.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<GetLoggedEvents> GetLoggedEventsAsync(string filter, int? page_number, int? page_size, string order_by, string version, bool? queue, System.Threading.CancellationToken cancellationToken)
        {
            // Filter is required here although the summary calls filters optional; passing null
            // throws before any request is made.
            if (filter == null)
                throw new System.ArgumentNullException("filter");
            
            if (version == null)
                throw new System.ArgumentNullException("version");
            
            var urlBuilder_ = new System.Text.StringBuilder();
            // Trims a trailing '/' on BaseUrl to avoid a double slash; with a null BaseUrl the
            // path stays relative.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/logged_events?");
            urlBuilder_.Append(System.Uri.EscapeDataString("filter") + "=").Append(System.Uri.EscapeDataString(ConvertToString(filter, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            if (page_number != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("page_number") + "=").Append(System.Uri.EscapeDataString(ConvertToString(page_number, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (page_size != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("page_size") + "=").Append(System.Uri.EscapeDataString(ConvertToString(page_size, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            if (order_by != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("order_by") + "=").Append(System.Uri.EscapeDataString(ConvertToString(order_by, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Version is always present here because of the null check above.
            urlBuilder_.Append(System.Uri.EscapeDataString("version") + "=").Append(System.Uri.EscapeDataString(ConvertToString(version, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            if (queue != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("queue") + "=").Append(System.Uri.EscapeDataString(ConvertToString(queue, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Removes the trailing '&' left by the last appended parameter. Filter and version are
            // always present, so the query string is never empty and the '?' is never the
            // character cut.
            urlBuilder_.Length--;

            var client_ = _httpClient;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                request_.Method = new System.Net.Http.HttpMethod("GET");
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                // Called once the request is fully built and before it is sent.
                PrepareRequest(client_, request_, url_);

                // Completes after the headers only; the body is read in the try below, and the
                // finally disposes the response whether the call returns or throws.
                var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Merges response and content headers into one dictionary; a content header
                    // overwrites a response header with the same key.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, _ => _.Key, _ => _.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == "200")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<GetLoggedEvents>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "202")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<NewQueuedTask>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<NewQueuedTask>("Queued task", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Error>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<Error>("Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                }
                finally
                {
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves the managed access level membership. When a credential yields a joint query qualification, the user instance performs a logical AND operation (join) with respect to each specified managed access level.
        /// </summary>
        /// <param name="id">The ID of the user record that should be updated.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<ManagedAccessLevels> GetManagedAccessLevelsAsync(string id, string version, bool? queue)
        {
            // Forwards with no cancellation.
            return GetManagedAccessLevelsAsync(id, version, queue, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Retrieves the managed access level membership. When a credential yields a joint query qualification, the user instance performs a logical AND operation (join) with respect to each specified managed access level.
        /// </summary>
        /// <param name="id">The ID of the user record that should be updated.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<ManagedAccessLevels> GetManagedAccessLevelsAsync(string id, string version, bool? queue, System.Threading.CancellationToken cancellationToken)
        {
            if (id == null)
                throw new System.ArgumentNullException("id");
            
            if (version == null)
                throw new System.ArgumentNullException("version");
            
            var urlBuilder_ = new System.Text.StringBuilder();
            // The "{id}" placeholder is filled in on the next line after the whole path is
            // written.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/user/{id}/managed_access_levels?");
            // The id is escaped before it replaces the placeholder, so a '/' or '?' in it cannot
            // change the path or start the query. Replace acts on the whole builder, so BaseUrl
            // itself must not contain "{id}".
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("version") + "=").Append(System.Uri.EscapeDataString(ConvertToString(version, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            if (queue != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("queue") + "=").Append(System.Uri.EscapeDataString(ConvertToString(queue, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Removes the '&' after the last parameter. Version is required, so at least one
            // parameter always precedes the cut.
            urlBuilder_.Length--;

            var client_ = _httpClient;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                request_.Method = new System.Net.Http.HttpMethod("GET");
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                // Called once the request is fully built and before it is sent.
                PrepareRequest(client_, request_, url_);

                // Returns after the headers arrive; the response is disposed in the finally on
                // success and on every thrown status.
                var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Content headers overwrite response headers that share a key.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, _ => _.Key, _ => _.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == "200")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<ManagedAccessLevels>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "202")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<NewQueuedTask>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<NewQueuedTask>("Queued task", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Error>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<Error>("Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                }
                finally
                {
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds managed access levels to a user record. When credentials include multiple managed access levels, the user instance performs a logical AND operation (join) with respect to each managed access level.
        /// </summary>
        /// <param name="id">The ID of the user record that should be updated.</param>
        /// <param name="levels">Defines access levels to update for a user.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<SharedResponseDefinition> AddManagedAccessLevelsAsync(string id, Levels levels, string version, bool? queue)
        {
            // Forwards with no cancellation.
            return AddManagedAccessLevelsAsync(id, levels, version, queue, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Adds managed access levels to a user record. When credentials include multiple managed access levels, the user instance performs a logical AND operation (join) with respect to each managed access level.
        /// </summary>
        /// <param name="id">The ID of the user record that should be updated.</param>
        /// <param name="levels">Defines access levels to update for a user.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<SharedResponseDefinition> AddManagedAccessLevelsAsync(string id, Levels levels, string version, bool? queue, System.Threading.CancellationToken cancellationToken)
        {
            // The three null checks run before any URL or body is built, so a missing argument
            // never reaches the server.
            if (id == null)
                throw new System.ArgumentNullException("id");
            
            if (version == null)
                throw new System.ArgumentNullException("version");
            
            // Levels is serialized as the request body, so it must be present even when the list
            // inside it is empty.
            if (levels == null)
                throw new System.ArgumentNullException("levels");
            
            var urlBuilder_ = new System.Text.StringBuilder();
            // The "{id}" placeholder is filled in on the next line.
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/user/{id}/managed_access_levels?");
            // The id is escaped before it is substituted, so reserved characters in it stay inside
            // one path segment. Any "{id}" inside BaseUrl would be replaced too.
            urlBuilder_.Replace("{id}", System.Uri.EscapeDataString(ConvertToString(id, System.Globalization.CultureInfo.InvariantCulture)));
            urlBuilder_.Append(System.Uri.EscapeDataString("version") + "=").Append(System.Uri.EscapeDataString(ConvertToString(version, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            if (queue != null)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString("queue") + "=").Append(System.Uri.EscapeDataString(ConvertToString(queue, System.Globalization.CultureInfo.InvariantCulture))).Append("&");
            }
            // Removes the trailing '&'. Version is always appended first, so the '?' before it is
            // kept.
            urlBuilder_.Length--;

            var client_ = _httpClient;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                // The body is serialized with the shared serializer settings so it matches how
                // responses are read.
                var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(levels, _settings.Value));
                // The content type is set explicitly so the POST body is labelled as JSON.
                content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                request_.Content = content_;
                request_.Method = new System.Net.Http.HttpMethod("POST");
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                // Called after body, method, headers and URI are set, just before sending.
                PrepareRequest(client_, request_, url_);

                // Returns after the headers; the finally disposes the response whether the body
                // parses into a result or an exception is thrown.
                var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                try
                {
                    // Content headers overwrite response headers that share a key.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, _ => _.Key, _ => _.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = ((int)response_.StatusCode).ToString();
                    if (status_ == "200")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<SharedResponseDefinition>(response_, headers_).ConfigureAwait(false);
                        return objectResponse_.Object;
                    }
                    else
                    if (status_ == "202")
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<NewQueuedTask>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<NewQueuedTask>("Queued task", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                    else
                    {
                        var objectResponse_ = await ReadObjectResponseAsync<Error>(response_, headers_).ConfigureAwait(false);
                        throw new ElrevexOnGuard<Error>("Error", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                    }
                }
                finally
                {
                    if (response_ != null)
                        response_.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes a managed access level from a user.
        /// </summary>
        /// <param name="id">The ID of the user record that should be updated.</param>
        /// <param name="levels">List of managed levels to remove.</param>
        /// <param name="version">Version of the API to invoke.</param>
        /// <param name="queue">Whether or not the request should be queued.</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="ElrevexOnGuard">A server side error occurred.</exception>
        public System.Threading.Tasks.Task<SharedResponseDefinition> DeleteManagedAccessLevelsAsync(string id, Levels2 levels, string version, bool? queue)
        {
            // Forwards with no cancellation; argument checks happen in the overload that takes a
            // token.
            return DeleteManagedAccessLevelsAsync(id, levels, version, queue, System.Threading.CancellationToken.None);
        }
	}
}
